namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a gift card and its balance.
    /// </summary>
    public class GiftCardInformation
    {
        /// <summary>
        /// Gets or sets the gift card id.
        /// </summary>
        public string GiftCardId { get; set; }

        /// <summary>
        /// Gets or sets the balance.
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// Gets or sets the balance formatted in the currency.
        /// </summary>
        public string BalanceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the currency code.
        /// </summary>
        public string CurrencyCode { get; set; }
    }
}
