namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System.Configuration;
    using System.Globalization;
    using System.Text.Json;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Formatting and settings helpers of the storefront.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The URL of a link that leads nowhere, for a product that is not in the catalog.
        /// </summary>
        public const string InactiveLinkUrl = "#";

        /// <summary>
        /// The app setting that holds the payment service account used to tokenize payment cards.
        /// </summary>
        private const string PaymentConnectorServiceAccountIdPropertyName = "StoreFront_PaymentConnectorServiceAccountId";

        /// <summary>
        /// Formats an amount as currency in the current culture.
        /// </summary>
        /// <param name="amount">The amount.</param>
        /// <returns>The formatted amount.</returns>
        public static string ToCurrencyString(decimal amount)
        {
            return amount.ToString("C", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Formats an amount as currency in a culture.
        /// </summary>
        /// <param name="amount">The amount.</param>
        /// <param name="cultureName">The culture name.</param>
        /// <returns>The formatted amount.</returns>
        public static string ToCurrencyString(decimal amount, string cultureName)
        {
            return amount.ToString("C", new CultureInfo(cultureName));
        }

        /// <summary>
        /// Gets the template that formats an amount as currency in a culture, with {0} standing for the amount.
        /// </summary>
        /// <param name="cultureName">The culture name.</param>
        /// <returns>The template.</returns>
        public static string GetChannelCurrencyStringTemplate(string cultureName)
        {
            NumberFormatInfo format = new CultureInfo(cultureName).NumberFormat;
            string[] patterns = { "{1}{0}", "{0}{1}", "{1} {0}", "{0} {1}" };
            return string.Format(CultureInfo.InvariantCulture, patterns[format.CurrencyPositivePattern], "{0}", format.CurrencySymbol);
        }

        /// <summary>
        /// Gets the payment service account id from the app setting StoreFront_PaymentConnectorServiceAccountId.
        /// </summary>
        /// <returns>The account id, or null when it is not set.</returns>
        public static string GetPaymentConnectorServiceAccountId()
        {
            return ConfigurationManager.AppSettings[PaymentConnectorServiceAccountIdPropertyName];
        }

        /// <summary>
        /// Converts the rich media locations of a product image to JSON.
        /// </summary>
        /// <param name="richMediaLocations">The rich media locations.</param>
        /// <returns>The image data as JSON.</returns>
        public static string ConvertRichMediaToJson(RichMediaLocations richMediaLocations)
        {
            return JsonSerializer.Serialize(richMediaLocations);
        }

        /// <summary>
        /// Gets the image data of a product that has no image.
        /// </summary>
        /// <returns>The image data as JSON.</returns>
        public static string GetDefaultProductImageData()
        {
            return ConvertRichMediaToJson(new RichMediaLocations());
        }
    }
}
