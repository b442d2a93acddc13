namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a loyalty group.
    /// </summary>
    public class LoyaltyGroup
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the tiers the card holds in the group.
        /// </summary>
        public Collection<LoyaltyCardTier> LoyaltyCardTiers { get; set; }

        /// <summary>
        /// Gets or sets the loyalty tiers.
        /// </summary>
        public Collection<LoyaltyTier> LoyaltyTiers { get; set; }
    }
}
