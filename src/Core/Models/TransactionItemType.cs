namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// The type of a transaction item.
    /// </summary>
    public enum TransactionItemType
    {
        /// <summary>
        /// A plain item.
        /// </summary>
        None,

        /// <summary>
        /// A kit.
        /// </summary>
        Kit
    }
}
