namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a tier of a loyalty group.
    /// </summary>
    public class LoyaltyTier
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the tier id.
        /// </summary>
        public string TierId { get; set; }

        /// <summary>
        /// Gets or sets the tier level.
        /// </summary>
        public decimal TierLevel { get; set; }
    }
}
