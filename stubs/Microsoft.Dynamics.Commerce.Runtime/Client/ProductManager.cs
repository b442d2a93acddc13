// Stand-in for the Commerce Runtime: the product manager, over the runtime's channel data.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Commerce.Runtime.Messages;

    /// <summary>
    /// Searches the channel's products and looks up their prices and available quantities.
    /// </summary>
    public class ProductManager
    {
        private readonly ChannelStore store;

        private ProductManager(CommerceRuntime runtime)
        {
            this.store = runtime.Store;
        }

        /// <summary>
        /// Creates a product manager.
        /// </summary>
        /// <param name="runtime">The runtime.</param>
        /// <returns>The manager.</returns>
        public static ProductManager Create(CommerceRuntime runtime)
        {
            return new ProductManager(runtime);
        }

        /// <summary>
        /// Searches the products of the current channel by product or variant ids and by categories.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <param name="settings">The query settings.</param>
        /// <returns>The products found, each once, and the product record id of each id found.</returns>
        public ProductSearchResult SearchProducts(ProductSearchCriteria criteria, QueryResultSettings settings)
        {
            // The settings are ignored in this stub, so every match comes back in one page, unlike
            // the Commerce Runtime, which pages results by them.
            var products = new List<Product>();
            var lookup = new Dictionary<long, long>();
            foreach (long id in criteria.Ids ?? new long[0])
            {
                Product product = FindProduct(this.store, id);
                if (product != null)
                {
                    lookup[id] = product.RecordId;
                    if (!products.Contains(product))
                    {
                        products.Add(product);
                    }
                }
            }

            IList<long> categoryIds = criteria.CategoryIds ?? new long[0];
            foreach (Product product in this.store.Products.Where(p => p.CategoryIds.Intersect(categoryIds).Any() && !products.Contains(p)))
            {
                lookup[product.RecordId] = product.RecordId;
                products.Add(product);
            }

            return new ProductSearchResult(products, lookup);
        }

        /// <summary>
        /// Gets the prices of products or variants, from the channel's price list.
        /// </summary>
        /// <param name="channelId">The channel id (the runtime has one channel).</param>
        /// <param name="catalogId">The catalog id (the channel has one price list for all catalogs).</param>
        /// <param name="productIds">The product or variant ids.</param>
        /// <param name="customerId">The customer (the channel has one price list for all customers).</param>
        /// <param name="affiliationLoyaltyTiers">The loyalty tiers (the channel has one price list for all tiers).</param>
        /// <returns>The prices of the ids that have one.</returns>
        public ReadOnlyCollection<ProductPrice> GetIndependentProductPriceDiscount(long channelId, long catalogId, IEnumerable<long> productIds, string customerId, IEnumerable<AffiliationLoyaltyTier> affiliationLoyaltyTiers)
        {
            var prices = new List<ProductPrice>();
            foreach (long id in productIds)
            {
                ProductPrice price = FindPrice(this.store, id);
                Product product = FindProduct(this.store, id);
                if (price != null && product != null)
                {
                    ProductVariant variant = null;
                    bool isVariant = product.IsMasterProduct && product.CompositionInformation.VariantInformation.IndexedVariants.TryGetValue(id, out variant);
                    prices.Add(new ProductPrice
                    {
                        ListingId = id,
                        ItemId = isVariant ? variant.ItemId : product.ItemId,
                        InventoryDimensionId = isVariant ? variant.InventoryDimensionId : null,
                        BasePrice = price.BasePrice,
                        TradeAgreementPrice = price.TradeAgreementPrice,
                        AdjustedPrice = price.AdjustedPrice,
                        DiscountAmount = price.DiscountAmount,
                        CurrencyCode = this.store.Configuration.Currency,
                        UnitOfMeasure = price.UnitOfMeasure,
                        ValidFrom = price.ValidFrom
                    });
                }
            }

            return prices.AsReadOnly();
        }

        /// <summary>
        /// Gets the quantities of products or variants available in the channel's inventory.
        /// </summary>
        /// <param name="productIds">The product or variant ids.</param>
        /// <returns>The available quantity of each id; zero where the inventory has none.</returns>
        public ReadOnlyCollection<ProductAvailableQuantity> GetProductAvailableQuantities(IEnumerable<long> productIds)
        {
            decimal quantity;
            return productIds.Select(id => new ProductAvailableQuantity { ListingId = id, AvailableQuantity = this.store.Inventory.TryGetValue(id, out quantity) ? quantity : 0 }).ToList().AsReadOnly();
        }

        /// <summary>
        /// Finds a product by its record id or by one of its variants' ids.
        /// </summary>
        /// <param name="store">The channel data.</param>
        /// <param name="id">The id.</param>
        /// <returns>The product, or null.</returns>
        internal static Product FindProduct(ChannelStore store, long id)
        {
            return store.Products.FirstOrDefault(p => p.RecordId == id || (p.IsMasterProduct && p.CompositionInformation.VariantInformation.Variants.Any(v => v.DistinctProductVariantId == id)));
        }

        /// <summary>
        /// Finds the price of a product or variant: a variant with no price of its own has its master's.
        /// </summary>
        /// <param name="store">The channel data.</param>
        /// <param name="id">The id.</param>
        /// <returns>The price, or null.</returns>
        internal static ProductPrice FindPrice(ChannelStore store, long id)
        {
            ProductPrice price;
            Product product = FindProduct(store, id);
            if (store.Prices.TryGetValue(id, out price) || (product != null && store.Prices.TryGetValue(product.RecordId, out price)))
            {
                return price;
            }

            return null;
        }
    }
}
