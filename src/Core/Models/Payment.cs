namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a payment card.
    /// </summary>
    public class Payment
    {
        /// <summary>
        /// Gets or sets the card number.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the card type.
        /// </summary>
        public string CardType { get; set; }

        /// <summary>
        /// Gets or sets the card verification code.
        /// </summary>
        public string CCID { get; set; }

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
