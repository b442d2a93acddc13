namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;

    /// <summary>
    /// The loyalty controller.
    /// </summary>
    public class LoyaltyController : ControllerBase
    {
        /// <summary>
        /// Gets a loyalty card with its status.
        /// </summary>
        /// <param name="loyaltyCardNumber">The card number.</param>
        /// <returns>The card, or null when it is not known.</returns>
        public virtual Models.LoyaltyCard GetLoyaltyCardStatus(string loyaltyCardNumber)
        {
            CustomerManager customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            return LoyaltyMapper.ConvertToViewModel(customerManager.GetLoyaltyCardStatus(loyaltyCardNumber));
        }
    }
}
