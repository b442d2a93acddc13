namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a way the customer pays: a payment card, a tokenized card, a gift card or a loyalty card.
    /// </summary>
    public class TenderDataLine
    {
        /// <summary>
        /// Gets or sets the payment card.
        /// </summary>
        public Payment PaymentCard { get; set; }

        /// <summary>
        /// Gets or sets the tokenized payment card.
        /// </summary>
        public TokenizedPaymentCard TokenizedPaymentCard { get; set; }

        /// <summary>
        /// Gets or sets the gift card id.
        /// </summary>
        public string GiftCardId { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card id.
        /// </summary>
        public string LoyaltyCardId { get; set; }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        public decimal Amount { get; set; }
    }
}
