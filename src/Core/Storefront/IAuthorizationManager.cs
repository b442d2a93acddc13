namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    /// <summary>
    /// The storefront's store of user-customer maps, which the storefront hands in.
    /// </summary>
    public interface IAuthorizationManager
    {
        /// <summary>
        /// Reads the customer map of a user.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userCustomerMap">The map, when one is found.</param>
        /// <returns>True when a map is found.</returns>
        bool TryReadCustomerMap(string userId, out UserCustomerMap userCustomerMap);

        /// <summary>
        /// Creates or replaces the customer map of a user.
        /// </summary>
        /// <param name="userCustomerMap">The map.</param>
        void CreateUserCustomerMap(UserCustomerMap userCustomerMap);
    }
}
