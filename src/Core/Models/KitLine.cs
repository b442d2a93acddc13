namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents the product chosen at a line of a kit.
    /// </summary>
    public class KitLine
    {
        /// <summary>
        /// Gets or sets the kit line id.
        /// </summary>
        public long LineId { get; set; }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        public long ProductId { get; set; }
    }
}
