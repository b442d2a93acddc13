// Stand-in for the Commerce Runtime: the result of a query.
namespace Microsoft.Dynamics.Commerce.Runtime
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// The result of a query.
    /// </summary>
    /// <typeparam name="T">The type of the entities.</typeparam>
    public class PagedResult<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PagedResult{T}" /> class.
        /// </summary>
        /// <param name="results">The entities.</param>
        public PagedResult(IEnumerable<T> results)
        {
            this.Results = new ReadOnlyCollection<T>(results.ToList());
        }

        /// <summary>
        /// Gets the entities.
        /// </summary>
        public ReadOnlyCollection<T> Results { get; private set; }
    }
}
