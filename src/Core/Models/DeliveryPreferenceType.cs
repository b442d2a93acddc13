namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// How a line or a cart is to be delivered.
    /// </summary>
    public enum DeliveryPreferenceType
    {
        /// <summary>
        /// Not set.
        /// </summary>
        None,

        /// <summary>
        /// Shipped to an address.
        /// </summary>
        ShipToAddress,

        /// <summary>
        /// Picked up from a store.
        /// </summary>
        PickupFromStore,

        /// <summary>
        /// Delivered electronically.
        /// </summary>
        ElectronicDelivery
    }
}
