namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a tier that a loyalty card holds.
    /// </summary>
    public class LoyaltyCardTier
    {
        /// <summary>
        /// Gets or sets the loyalty tier record id.
        /// </summary>
        public long LoyaltyTierRecordId { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the tier id.
        /// </summary>
        public string TierId { get; set; }

        /// <summary>
        /// Gets or sets the start of validity, as a date.
        /// </summary>
        public string ValidFromFriendly { get; set; }

        /// <summary>
        /// Gets or sets the end of validity, as a date.
        /// </summary>
        public string ValidToFriendly { get; set; }
    }
}
