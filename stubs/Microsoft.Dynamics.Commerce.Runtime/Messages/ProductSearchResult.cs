// Stand-in for the Commerce Runtime: the response of a product search.
namespace Microsoft.Dynamics.Commerce.Runtime.Messages
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// The products found, and the product that each id asked for belongs to.
    /// </summary>
    public class ProductSearchResult : PagedResult<Product>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductSearchResult" /> class.
        /// </summary>
        /// <param name="results">The products.</param>
        /// <param name="productIdLookupMap">The product record id of each id asked for.</param>
        public ProductSearchResult(IEnumerable<Product> results, IDictionary<long, long> productIdLookupMap)
            : base(results)
        {
            this.ProductIdLookupMap = productIdLookupMap;
        }

        /// <summary>
        /// Gets the product record id of each id asked for.
        /// </summary>
        public IDictionary<long, long> ProductIdLookupMap { get; private set; }
    }
}
