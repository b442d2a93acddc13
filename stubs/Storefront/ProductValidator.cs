// Stand-in for the storefront's product validator.
namespace StorefrontStandIn
{
    using System.Text.Json;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;

    /// <summary>
    /// Accepts empty product details and details that are well-formed JSON.
    /// </summary>
    public class ProductValidator : IProductValidator
    {
        /// <summary>
        /// Validates product details.
        /// </summary>
        /// <param name="productDetails">The product details.</param>
        /// <exception cref="JsonException">The details are not well-formed JSON.</exception>
        public void ValidateProductDetails(string productDetails)
        {
            if (!string.IsNullOrWhiteSpace(productDetails))
            {
                JsonDocument.Parse(productDetails).Dispose();
            }
        }
    }
}
