namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the delivery preferences of a cart.
    /// </summary>
    public class CartDeliveryPreferences
    {
        /// <summary>
        /// Gets or sets the header delivery preference types.
        /// </summary>
        public IEnumerable<DeliveryPreferenceType> HeaderDeliveryPreferenceTypes { get; set; }

        /// <summary>
        /// Gets or sets the line delivery preferences.
        /// </summary>
        public IEnumerable<LineDeliveryPreference> LineDeliveryPreferences { get; set; }
    }
}
