namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;

    /// <summary>
    /// Represents the price of a product.
    /// </summary>
    public class ListingPrice
    {
        /// <summary>
        /// Gets or sets the product or variant id.
        /// </summary>
        public long ListingId { get; set; }

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the inventory dimension id.
        /// </summary>
        public string InventoryDimensionId { get; set; }

        /// <summary>
        /// Gets or sets the base price.
        /// </summary>
        public decimal BasePrice { get; set; }

        /// <summary>
        /// Gets or sets the base price formatted in the currency.
        /// </summary>
        public string BasePriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the trade agreement price.
        /// </summary>
        public decimal TradeAgreementPrice { get; set; }

        /// <summary>
        /// Gets or sets the trade agreement price formatted in the currency.
        /// </summary>
        public string TradeAgreementPriceWithCurrency { get; set; }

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
        /// Gets or sets the currency code.
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Gets or sets the unit of measure.
        /// </summary>
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// Gets or sets the active date.
        /// </summary>
        public DateTime ActiveDate { get; set; }
    }
}
