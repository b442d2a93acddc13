namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents the configuration of the channel.
    /// </summary>
    public class ChannelConfiguration
    {
        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the inventory location.
        /// </summary>
        public string InventLocation { get; set; }

        /// <summary>
        /// Gets or sets the currency.
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets the company currency.
        /// </summary>
        public string CompanyCurrency { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether prices include sales tax.
        /// </summary>
        public bool PriceIncludesSalesTax { get; set; }

        /// <summary>
        /// Gets or sets the country region id.
        /// </summary>
        public string CountryRegionId { get; set; }

        /// <summary>
        /// Gets or sets the default language id.
        /// </summary>
        public string DefaultLanguageId { get; set; }

        /// <summary>
        /// Gets or sets the pickup delivery mode code.
        /// </summary>
        public string PickupDeliveryModeCode { get; set; }

        /// <summary>
        /// Gets or sets the email delivery mode code.
        /// </summary>
        public string EmailDeliveryModeCode { get; set; }

        /// <summary>
        /// Gets or sets the Bing Maps key.
        /// </summary>
        public string BingMapsApiKey { get; set; }

        /// <summary>
        /// Gets or sets the time zone info id.
        /// </summary>
        public string TimeZoneInfoId { get; set; }

        /// <summary>
        /// Gets or sets the gift card item id.
        /// </summary>
        public string GiftCardItemId { get; set; }

        /// <summary>
        /// Gets or sets the template that formats an amount in the currency, with {0} for the amount.
        /// </summary>
        public string CurrencyStringTemplate { get; set; }
    }
}
