// Stand-in for the storefront's search engine: it searches the Commerce Runtime stand-in's channel data.
namespace StorefrontStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Commerce.Runtime.Messages;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The search engine over the channel's products: a listing's image, product URL and description.
    /// </summary>
    public class SearchEngine : ISearchEngine
    {
        /// <summary>
        /// Gets the name of the image property.
        /// </summary>
        public string ImageSearchPropertyName
        {
            get
            {
                return "Image";
            }
        }

        /// <summary>
        /// Gets the name of the product URL property.
        /// </summary>
        public string PathSearchPropertyName
        {
            get
            {
                return "Path";
            }
        }

        /// <summary>
        /// Gets the name of the description property.
        /// </summary>
        public string DescriptionSearchPropertyName
        {
            get
            {
                return "Description";
            }
        }

        /// <summary>
        /// Gets properties of a listing.
        /// </summary>
        /// <param name="includeCustomProperties">Whether to search by alternate ids (every id is searched).</param>
        /// <param name="productId">The product or variant id.</param>
        /// <param name="propertyNames">The names of the properties.</param>
        /// <returns>The properties, or null when the listing is not found.</returns>
        public IDictionary<string, object> GetListingProperties(bool includeCustomProperties, long productId, params string[] propertyNames)
        {
            IDictionary<string, object> properties;
            return this.GetListingsProperties(includeCustomProperties, new[] { productId }, propertyNames).TryGetValue(productId, out properties) ? properties : null;
        }

        /// <summary>
        /// Gets properties of listings: the image from the product's Image property, the URL made from the product number and id, and the description.
        /// </summary>
        /// <param name="includeCustomProperties">Whether to search by alternate ids (every id is searched).</param>
        /// <param name="productIds">The product or variant ids.</param>
        /// <param name="propertyNames">The names of the properties.</param>
        /// <returns>The properties of each listing found.</returns>
        public IDictionary<long, IDictionary<string, object>> GetListingsProperties(bool includeCustomProperties, IEnumerable<long> productIds, string[] propertyNames)
        {
            ProductSearchResult found = Search(productIds);
            string cultureName = CrtUtilities.GetChannelDefaultCulture().Name;
            var listings = new Dictionary<long, IDictionary<string, object>>();
            foreach (long id in productIds.Where(found.ProductIdLookupMap.ContainsKey).Distinct())
            {
                Product product = found.Results.First(p => p.RecordId == found.ProductIdLookupMap[id]);
                ProductProperty image;
                product.GetIndexedProperties(id, cultureName).TryGetValue("Image", out image);
                var properties = new Dictionary<string, object>
                {
                    { this.ImageSearchPropertyName, this.UpdateProductImageData(image == null ? null : image.Value as RichMediaLocations) },
                    { this.PathSearchPropertyName, string.Format(CultureInfo.InvariantCulture, "/products/{0}/{1}", product.ProductNumber, id) },
                    { this.DescriptionSearchPropertyName, product.Description }
                };
                listings[id] = properties.Where(p => propertyNames.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
            }

            return listings;
        }

        /// <summary>
        /// Finds the kit variant whose component at each kit line is the product chosen there.
        /// </summary>
        /// <param name="kitProductMasterIdentifier">The kit product master id.</param>
        /// <param name="catalogId">The catalog id (the channel has one catalog).</param>
        /// <param name="kitLineProperties">The product chosen at each kit line.</param>
        /// <returns>The kit's name, the variant's item id, the variant id and its configuration; a zero id when no variant matches.</returns>
        public Tuple<string, string, long, string> GetKitVariantProductInfo(long kitProductMasterIdentifier, long catalogId, Collection<KitLineProductProperty> kitLineProperties)
        {
            Product kit = Search(new[] { kitProductMasterIdentifier }).Results.FirstOrDefault(p => p.IsKit);
            if (kit != null)
            {
                foreach (var kitVariant in kit.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap)
                {
                    ICollection<KitComponentKey> components = kitVariant.Value.KitComponentKeyList;
                    if (components.Count == kitLineProperties.Count
                        && kitLineProperties.All(l => components.Any(c => c.KitLineIdentifier == l.KitLineIdentifier && c.DistinctProductId == l.ProductId)))
                    {
                        ProductVariant variant = kit.CompositionInformation.VariantInformation.IndexedVariants[kitVariant.Key];
                        return Tuple.Create(kit.ProductName, variant.ItemId, kitVariant.Key, variant.Configuration);
                    }
                }
            }

            return Tuple.Create<string, string, long, string>(null, null, 0, null);
        }

        /// <summary>
        /// Makes the image model of a product image.
        /// </summary>
        /// <param name="richMediaLocations">The rich media locations, or null.</param>
        /// <returns>The image; an empty one when there is none.</returns>
        public ImageInfo UpdateProductImageData(RichMediaLocations richMediaLocations)
        {
            return richMediaLocations == null ? new ImageInfo() : new ImageInfo { Url = richMediaLocations.Url, AltText = richMediaLocations.AltText };
        }

        private static ProductSearchResult Search(IEnumerable<long> productIds)
        {
            ChannelManager channelManager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
            var criteria = new ProductSearchCriteria(channelManager.GetCurrentChannelId()) { Ids = productIds.ToList() };
            return ProductManager.Create(CrtUtilities.GetCommerceRuntime()).SearchProducts(criteria, new QueryResultSettings());
        }
    }
}
