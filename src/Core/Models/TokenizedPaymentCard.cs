namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a payment card known by its token.
    /// </summary>
    public class TokenizedPaymentCard
    {
        /// <summary>
        /// Gets or sets the card token.
        /// </summary>
        public string CardToken { get; set; }

        /// <summary>
        /// Gets or sets the unique card id.
        /// </summary>
        public string UniqueCardId { get; set; }

        /// <summary>
        /// Gets or sets the masked card number.
        /// </summary>
        public string MaskedCardNumber { get; set; }

        /// <summary>
        /// Gets or sets the card type.
        /// </summary>
        public string CardType { get; set; }

        /// <summary>
        /// Gets or sets the expiration month.
        /// </summary>
        public int ExpirationMonth { get; set; }

        /// <summary>
        /// Gets or sets the expiration year.
        /// </summary>
        public int ExpirationYear { get; set; }

        /// <summary>
        /// Gets or sets the name on card.
        /// </summary>
        public string NameOnCard { get; set; }

        /// <summary>
        /// Gets or sets the payment address.
        /// </summary>
        public Address PaymentAddress { get; set; }
    }
}
