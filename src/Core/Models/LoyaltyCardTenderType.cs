namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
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
}
