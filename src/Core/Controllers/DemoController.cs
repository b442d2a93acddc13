namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Class which acts as a controller to the Cart actions.
    /// </summary>
    /// <remarks>
    /// This controller is only intented for demo purpose. In production, external developer should replace this controller with
    /// calls to CRT instead.
    /// </remarks>
    public static class DemoController
    {
        /// <summary>
        /// Gets the channel navigational hierarchy.
        /// </summary>
        /// <returns>A collection of object of type <see cref="Category"/>.</returns>
        public static ReadOnlyCollection<Category> GetChannelNavigationalHierarchy()
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            var channelManager = ChannelManager.Create(runtime);
            long channelId = channelManager.GetCurrentChannelId();

            // Default query settings are passed, so paging of the hierarchy follows their
            // defaults.
            ReadOnlyCollection<Category> categories = channelManager.GetChannelCategoryHierarchy(new QueryResultSettings()).Results;
            return categories;
        }

        /// <summary>
        /// Gets the list of products from the server.
        /// </summary>
        /// <param name="language">The language of retrieved metadata.</param>
        /// <returns>List of products.</returns>
        public static ReadOnlyCollection<Product> GetProducts(string language)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            var channelManager = ChannelManager.Create(runtime);
            long channelId = channelManager.GetCurrentChannelId();

            // The criteria are bound to the current channel, so products outside it are not
            // returned.
            ProductSearchCriteria productSearchCriteria = new ProductSearchCriteria(channelId);
            productSearchCriteria.DataLevel = CommerceEntityDataLevel.Extended;

            // The record ids of these categories become the search filter below, so only products
            // filed under the channel's categories are returned.
            ReadOnlyCollection<Category> categories = GetChannelNavigationalHierarchy();

            // All the products contained in the root nodes are visible in the store.
            productSearchCriteria.CategoryIds = categories.Select(i => i.RecordId).ToList();

            var productManager = ProductManager.Create(runtime);
            // A default QueryResultSettings is passed, so paging follows its defaults, and only
            // the Results of that page are returned.
            ReadOnlyCollection<Product> products = productManager.SearchProducts(productSearchCriteria, new QueryResultSettings()).Results;

            return products;
        }

        /// <summary>
        /// Looks up the given product ids within the current channel and returns matches at the
        /// extended data level.
        /// </summary>
        public static ReadOnlyCollection<Product> GetProductsByIds(IList<long> productIds)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            var channelManager = ChannelManager.Create(runtime);
            long channelId = channelManager.GetCurrentChannelId();

            var productManager = ProductManager.Create(runtime);
            var productSearchCriteria = new ProductSearchCriteria(channelId);
            productSearchCriteria.Ids = productIds;
            productSearchCriteria.DataLevel = CommerceEntityDataLevel.Extended;
            return productManager.SearchProducts(productSearchCriteria, new QueryResultSettings()).Results;
        }
    }
}
