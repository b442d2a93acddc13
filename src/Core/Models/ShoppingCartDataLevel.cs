namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// The amount of detail a shopping cart model carries.
    /// </summary>
    public enum ShoppingCartDataLevel
    {
        /// <summary>
        /// The id, total and items with their images and URLs.
        /// </summary>
        Minimal,

        /// <summary>
        /// Also the discount, charge, subtotal, tax and the delivery details.
        /// </summary>
        Detailed,

        /// <summary>
        /// Also the promotions and the kit details.
        /// </summary>
        All
    }
}
