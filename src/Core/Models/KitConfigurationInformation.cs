namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents the kit variant that a choice of kit lines makes.
    /// </summary>
    public class KitConfigurationInformation
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the customer item number.
        /// </summary>
        public string CustomerItemNumber { get; set; }

        /// <summary>
        /// Gets or sets the product id of the kit variant.
        /// </summary>
        public long ProductIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the configuration id.
        /// </summary>
        public string ConfigurationIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the base price.
        /// </summary>
        public decimal BasePrice { get; set; }

        /// <summary>
        /// Gets or sets the base price formatted in the currency.
        /// </summary>
        public string BasePriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the adjusted price.
        /// </summary>
        public decimal AdjustedPrice { get; set; }

        /// <summary>
        /// Gets or sets the adjusted price formatted in the currency.
        /// </summary>
        public string AdjustedPriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the discounted price.
        /// </summary>
        public decimal DiscountedPrice { get; set; }

        /// <summary>
        /// Gets or sets the discounted price formatted in the currency.
        /// </summary>
        public string DiscountedPriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the available quantity.
        /// </summary>
        public decimal AvailabilityCount { get; set; }
    }
}
