namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    /// <summary>
    /// The status of a user-customer map.
    /// </summary>
    public enum UserCustomerMapStatus
    {
        /// <summary>
        /// Not verified yet.
        /// </summary>
        Pending,

        /// <summary>
        /// In force.
        /// </summary>
        Active,

        /// <summary>
        /// No longer in force.
        /// </summary>
        Inactive
    }
}
