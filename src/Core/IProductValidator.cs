namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    /// <summary>
    /// The storefront's validator of product details, which the storefront hands in.
    /// </summary>
    public interface IProductValidator
    {
        /// <summary>
        /// Validates the product details of a listing or line; throws when they are not valid.
        /// </summary>
        /// <param name="productDetails">The product details.</param>
        void ValidateProductDetails(string productDetails);
    }
}
