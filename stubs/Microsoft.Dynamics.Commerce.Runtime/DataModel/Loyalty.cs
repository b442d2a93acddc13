// Stand-in for the Commerce Runtime: the loyalty entities of its data model.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// How a loyalty card may be used as a tender.
    /// </summary>
    public enum LoyaltyCardTenderType
    {
        /// <summary>
        /// As a card tender.
        /// </summary>
        AsCardTender,

        /// <summary>
        /// As a contact tender.
        /// </summary>
        AsContactTender,

        /// <summary>
        /// Not as a tender.
        /// </summary>
        NoTender,

        /// <summary>
        /// The card is blocked.
        /// </summary>
        Blocked
    }

    /// <summary>
    /// The type of a reward point.
    /// </summary>
    public enum LoyaltyRewardPointType
    {
        /// <summary>
        /// Counted as an amount.
        /// </summary>
        Amount,

        /// <summary>
        /// Counted as a quantity.
        /// </summary>
        Quantity
    }

    /// <summary>
    /// The type of a loyalty card transaction.
    /// </summary>
    public enum LoyaltyRewardPointEntryType
    {
        /// <summary>
        /// Points earned.
        /// </summary>
        Earn,

        /// <summary>
        /// Points redeemed.
        /// </summary>
        Redeem,

        /// <summary>
        /// Points expired.
        /// </summary>
        Expire
    }

    /// <summary>
    /// A loyalty card.
    /// </summary>
    public class LoyaltyCard
    {
        /// <summary>
        /// Gets or sets the card number.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the tender type.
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
        public IList<LoyaltyGroup> LoyaltyGroups { get; set; } = new List<LoyaltyGroup>();

        /// <summary>
        /// Gets or sets the reward points.
        /// </summary>
        public IList<LoyaltyRewardPoint> RewardPoints { get; set; } = new List<LoyaltyRewardPoint>();
    }

    /// <summary>
    /// A loyalty group.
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
        /// Gets or sets the tiers of the card in the group.
        /// </summary>
        public IList<LoyaltyCardTier> LoyaltyCardTiers { get; set; } = new List<LoyaltyCardTier>();

        /// <summary>
        /// Gets or sets the tiers of the group.
        /// </summary>
        public IList<LoyaltyTier> LoyaltyTiers { get; set; } = new List<LoyaltyTier>();
    }

    /// <summary>
    /// A tier that a card holds.
    /// </summary>
    public class LoyaltyCardTier
    {
        /// <summary>
        /// Gets or sets the tier's record id.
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
        /// Gets or sets the start of validity.
        /// </summary>
        public DateTime ValidFrom { get; set; }

        /// <summary>
        /// Gets or sets the end of validity.
        /// </summary>
        public DateTime ValidTo { get; set; }
    }

    /// <summary>
    /// A tier of a loyalty group.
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

    /// <summary>
    /// The reward points of a card.
    /// </summary>
    public class LoyaltyRewardPoint
    {
        /// <summary>
        /// Gets or sets the active points.
        /// </summary>
        public decimal ActivePoints { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the expiration time value.
        /// </summary>
        public int ExpirationTimeValue { get; set; }

        /// <summary>
        /// Gets or sets the expired points.
        /// </summary>
        public decimal ExpiredPoints { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the points can be redeemed.
        /// </summary>
        public bool IsRedeemable { get; set; }

        /// <summary>
        /// Gets or sets the issued points.
        /// </summary>
        public decimal IssuedPoints { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the redeem ranking.
        /// </summary>
        public int RedeemRanking { get; set; }

        /// <summary>
        /// Gets or sets the currency of the points.
        /// </summary>
        public string RewardPointCurrency { get; set; }

        /// <summary>
        /// Gets or sets the reward point id.
        /// </summary>
        public string RewardPointId { get; set; }

        /// <summary>
        /// Gets or sets the reward point type.
        /// </summary>
        public LoyaltyRewardPointType RewardPointType { get; set; }

        /// <summary>
        /// Gets or sets the used points.
        /// </summary>
        public decimal UsedPoints { get; set; }
    }

    /// <summary>
    /// A transaction on a loyalty card.
    /// </summary>
    public class LoyaltyCardTransaction
    {
        /// <summary>
        /// Gets or sets the channel name.
        /// </summary>
        public string ChannelName { get; set; }

        /// <summary>
        /// Gets or sets the entry time (UTC).
        /// </summary>
        public DateTime EntryDateTime { get; set; }

        /// <summary>
        /// Gets or sets the expiration date (UTC).
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Gets or sets the entry type.
        /// </summary>
        public LoyaltyRewardPointEntryType EntryType { get; set; }

        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        public decimal RewardPointAmountQuantity { get; set; }

        /// <summary>
        /// Gets or sets the transaction id.
        /// </summary>
        public string TransactionId { get; set; }
    }
}
