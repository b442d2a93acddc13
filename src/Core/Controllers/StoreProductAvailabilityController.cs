namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// The controller of the online store's product availability.
    /// </summary>
    public class StoreProductAvailabilityController : ControllerBase
    {
        /// <summary>
        /// Gets the quantities of listings available in the online store.
        /// </summary>
        /// <param name="productIds">The product or variant ids.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <returns>The available quantity of each listing.</returns>
        public virtual ReadOnlyCollection<ProductAvailableQuantity> GetListingAvailableQuantity(IEnumerable<long> productIds, string customerId)
        {
            ProductManager productManager = ProductManager.Create(CrtUtilities.GetCommerceRuntime());
            return productManager.GetProductAvailableQuantities(productIds);
        }
    }
}
