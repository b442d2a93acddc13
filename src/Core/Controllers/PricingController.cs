namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;

    /// <summary>
    /// The pricing controller.
    /// </summary>
    public class PricingController : ControllerBase
    {
        /// <summary>
        /// Gets the prices and discounts of products, independent of any cart.
        /// </summary>
        /// <param name="productIds">The product or variant ids.</param>
        /// <param name="channelId">The channel id; zero for the current channel.</param>
        /// <param name="catalogId">The catalog id; zero for none.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="affiliationLoyaltyTiers">The loyalty tiers of the customer, or null.</param>
        /// <returns>The listing prices.</returns>
        public virtual Collection<Models.ListingPrice> GetIndependentProductPriceDiscount(IEnumerable<long> productIds, long channelId, long catalogId, string customerId, IEnumerable<AffiliationLoyaltyTier> affiliationLoyaltyTiers)
        {
            ProductManager productManager = ProductManager.Create(CrtUtilities.GetCommerceRuntime());
            var productPrices = productManager.GetIndependentProductPriceDiscount(channelId, catalogId, productIds, customerId, affiliationLoyaltyTiers);
            return new PricingMapper(this.Configuration).ConvertToViewModel(productPrices);
        }
    }
}
