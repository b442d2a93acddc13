namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    /// <summary>
    /// The storefront's texts.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The price of a kit component that costs nothing extra.
        /// </summary>
        public static readonly string Included = "Included";

        /// <summary>
        /// The name of a product that is no longer available; {0} is its product id.
        /// </summary>
        public static readonly string ProductNameUnavailableTemplate = "Product {0} (unavailable)";

        /// <summary>
        /// The description of a product that is no longer available.
        /// </summary>
        public static readonly string ProductUnavailableDescription = "This product is no longer available";
    }
}
