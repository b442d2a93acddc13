namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a transaction on a loyalty card.
    /// </summary>
    public class LoyaltyCardTransaction
    {
        /// <summary>
        /// Gets or sets the transaction id.
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// Gets or sets the channel name.
        /// </summary>
        public string ChannelName { get; set; }

        /// <summary>
        /// Gets or sets the entry date, in the channel's time zone.
        /// </summary>
        public string EntryDate { get; set; }

        /// <summary>
        /// Gets or sets the entry time.
        /// </summary>
        public string EntryTime { get; set; }

        /// <summary>
        /// Gets or sets the entry type.
        /// </summary>
        public string EntryTypeFriendly { get; set; }

        /// <summary>
        /// Gets or sets the expiration date, in the channel's time zone.
        /// </summary>
        public string ExpirationDateFriendly { get; set; }

        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        public decimal RewardPointAmountQuantity { get; set; }
    }
}
