namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents the delivery options of a line.
    /// </summary>
    public class LineDeliveryOption
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineDeliveryOption" /> class.
        /// </summary>
        /// <param name="lineId">The line id.</param>
        /// <param name="deliveryOptions">The delivery options.</param>
        public LineDeliveryOption(string lineId, Collection<DeliveryOption> deliveryOptions)
        {
            this.LineId = lineId;
            this.DeliveryOptions = deliveryOptions;
        }

        /// <summary>
        /// Gets the line id.
        /// </summary>
        public string LineId { get; private set; }

        /// <summary>
        /// Gets the delivery options.
        /// </summary>
        public Collection<DeliveryOption> DeliveryOptions { get; private set; }
    }
}
