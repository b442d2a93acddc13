namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The storefront's search engine over the catalog, which the storefront hands in.
    /// </summary>
    public interface ISearchEngine
    {
        /// <summary>
        /// Gets the name of the listing property that holds the image (an <see cref="ImageInfo" />).
        /// </summary>
        string ImageSearchPropertyName { get; }

        /// <summary>
        /// Gets the name of the listing property that holds the product URL.
        /// </summary>
        string PathSearchPropertyName { get; }

        /// <summary>
        /// Gets the name of the listing property that holds the description.
        /// </summary>
        string DescriptionSearchPropertyName { get; }

        /// <summary>
        /// Gets properties of a listing.
        /// </summary>
        /// <param name="includeCustomProperties">Whether to search by alternate ids and custom properties.</param>
        /// <param name="productId">The product or variant id.</param>
        /// <param name="propertyNames">The names of the properties.</param>
        /// <returns>The properties by name, or null when the listing is not found.</returns>
        IDictionary<string, object> GetListingProperties(bool includeCustomProperties, long productId, params string[] propertyNames);

        /// <summary>
        /// Gets properties of listings.
        /// </summary>
        /// <param name="includeCustomProperties">Whether to search by alternate ids and custom properties.</param>
        /// <param name="productIds">The product or variant ids.</param>
        /// <param name="propertyNames">The names of the properties.</param>
        /// <returns>The properties by name of each listing found, by its id.</returns>
        IDictionary<long, IDictionary<string, object>> GetListingsProperties(bool includeCustomProperties, IEnumerable<long> productIds, string[] propertyNames);

        /// <summary>
        /// Finds the kit variant whose components are the products chosen at the kit lines.
        /// </summary>
        /// <param name="kitProductMasterIdentifier">The kit product master id.</param>
        /// <param name="catalogId">The catalog id.</param>
        /// <param name="kitLineProperties">The product chosen at each kit line.</param>
        /// <returns>The title, item number, product id and configuration id of the kit variant; a zero product id when there is none.</returns>
        Tuple<string, string, long, string> GetKitVariantProductInfo(long kitProductMasterIdentifier, long catalogId, Collection<KitLineProductProperty> kitLineProperties);

        /// <summary>
        /// Makes the image model of a product image.
        /// </summary>
        /// <param name="richMediaLocations">The rich media locations of the image.</param>
        /// <returns>The image.</returns>
        ImageInfo UpdateProductImageData(RichMediaLocations richMediaLocations);
    }
}
