namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Extensions of collections and sequences.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds items to a collection.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="collection">The collection.</param>
        /// <param name="items">The items.</param>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Gives a read-only collection of a sequence's items.
        /// </summary>
        /// <typeparam name="T">The type of the items.</typeparam>
        /// <param name="items">The items.</param>
        /// <returns>The read-only collection.</returns>
        public static ReadOnlyCollection<T> AsReadOnly<T>(this IEnumerable<T> items)
        {
            return new ReadOnlyCollection<T>(items.ToList());
        }
    }
}
