namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the delivery preferences of a line.
    /// </summary>
    public class LineDeliveryPreference
    {
        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the delivery preference types.
        /// </summary>
        public IEnumerable<DeliveryPreferenceType> DeliveryPreferenceTypes { get; set; }
    }
}
