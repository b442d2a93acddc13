namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Represents the reward points of a loyalty card.
    /// </summary>
    public class LoyaltyRewardPoint
    {
        /// <summary>
        /// Gets or sets the reward point id.
        /// </summary>
        public string RewardPointId { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the reward point type.
        /// </summary>
        public LoyaltyRewardPointType RewardPointType { get; set; }

        /// <summary>
        /// Gets or sets the reward point currency.
        /// </summary>
        public string RewardPointCurrency { get; set; }

        /// <summary>
        /// Gets or sets the issued points.
        /// </summary>
        public decimal IssuedPoints { get; set; }

        /// <summary>
        /// Gets or sets the used points.
        /// </summary>
        public decimal UsedPoints { get; set; }

        /// <summary>
        /// Gets or sets the expired points.
        /// </summary>
        public decimal ExpiredPoints { get; set; }

        /// <summary>
        /// Gets or sets the active points.
        /// </summary>
        public decimal ActivePoints { get; set; }

        /// <summary>
        /// Gets or sets the expiration time value.
        /// </summary>
        public int ExpirationTimeValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the points can be redeemed.
        /// </summary>
        public bool IsRedeemable { get; set; }

        /// <summary>
        /// Gets or sets the redeem ranking.
        /// </summary>
        public int RedeemRanking { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }
    }
}
