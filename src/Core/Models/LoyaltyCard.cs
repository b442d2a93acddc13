namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a loyalty card.
    /// </summary>
    public class LoyaltyCard
    {
        /// <summary>
        /// Gets or sets the card number.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the card tender type.
        /// </summary>
        public LoyaltyCardTenderType CardTenderType { get; set; }

        /// <summary>
        /// Gets or sets the customer account.
        /// </summary>
        public string CustomerAccount { get; set; }

        /// <summary>
        /// Gets or sets the party record id.
        /// </summary>
        public long PartyRecordId { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the loyalty groups.
        /// </summary>
        public Collection<LoyaltyGroup> LoyaltyGroups { get; set; }

        /// <summary>
        /// Gets or sets the reward points.
        /// </summary>
        public IList<LoyaltyRewardPoint> RewardPoints { get; set; }
    }
}
