// Stand-in for the storefront's authorization manager (the sign-in service is not rebuilt): user-customer maps in memory.
namespace StorefrontStandIn
{
    using System.Collections.Generic;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>
    /// Keeps user-customer maps in memory by user id.
    /// </summary>
    public class AuthorizationManager : IAuthorizationManager
    {
        private readonly Dictionary<string, UserCustomerMap> maps = new Dictionary<string, UserCustomerMap>();

        /// <summary>
        /// Reads the customer map of a user.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userCustomerMap">The map, when one is found.</param>
        /// <returns>True when a map is found.</returns>
        public bool TryReadCustomerMap(string userId, out UserCustomerMap userCustomerMap)
        {
            return this.maps.TryGetValue(userId, out userCustomerMap);
        }

        /// <summary>
        /// Creates or replaces the customer map of a user.
        /// </summary>
        /// <param name="userCustomerMap">The map.</param>
        public void CreateUserCustomerMap(UserCustomerMap userCustomerMap)
        {
            this.maps[userCustomerMap.UserId] = userCustomerMap;
        }
    }
}
