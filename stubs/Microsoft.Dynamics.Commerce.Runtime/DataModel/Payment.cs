// Stand-in for the Commerce Runtime: the payment entities of its data model.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    /// <summary>
    /// A payment card.
    /// </summary>
    public class PaymentCard
    {
        /// <summary>
        /// Gets or sets the first address line.
        /// </summary>
        public string Address1 { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the zip code.
        /// </summary>
        public string Zip { get; set; }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the card number.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the card types.
        /// </summary>
        public string CardTypes { get; set; }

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
        /// Gets or sets the name on the card.
        /// </summary>
        public string NameOnCard { get; set; }
    }

    /// <summary>
    /// A payment card known by its token.
    /// </summary>
    public class TokenizedPaymentCard
    {
        /// <summary>
        /// Gets or sets the first address line.
        /// </summary>
        public string Address1 { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the zip code.
        /// </summary>
        public string Zip { get; set; }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the card types.
        /// </summary>
        public string CardTypes { get; set; }

        /// <summary>
        /// Gets or sets the expiration month.
        /// </summary>
        public int ExpirationMonth { get; set; }

        /// <summary>
        /// Gets or sets the expiration year.
        /// </summary>
        public int ExpirationYear { get; set; }

        /// <summary>
        /// Gets or sets the name on the card.
        /// </summary>
        public string NameOnCard { get; set; }

        /// <summary>
        /// Gets or sets the token information.
        /// </summary>
        public CardTokenInfo CardTokenInfo { get; set; }
    }

    /// <summary>
    /// The token of a payment card.
    /// </summary>
    public class CardTokenInfo
    {
        /// <summary>
        /// Gets or sets the masked card number.
        /// </summary>
        public string MaskedCardNumber { get; set; }

        /// <summary>
        /// Gets or sets the unique card id.
        /// </summary>
        public string UniqueCardId { get; set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        public string CardToken { get; set; }

        /// <summary>
        /// Gets or sets the payment service account id.
        /// </summary>
        public string ServiceAccountId { get; set; }
    }

    /// <summary>
    /// A tender line of a cart.
    /// </summary>
    public class CartTenderLine
    {
        /// <summary>
        /// Gets or sets the currency.
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets the tender type id.
        /// </summary>
        public string TenderTypeId { get; set; }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets the card type id.
        /// </summary>
        public string CardTypeId { get; set; }

        /// <summary>
        /// Gets or sets the payment card.
        /// </summary>
        public PaymentCard PaymentCard { get; set; }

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
    }

    /// <summary>
    /// A gift card.
    /// </summary>
    public class GiftCard
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the balance.
        /// </summary>
        public decimal Balance { get; set; }

        /// <summary>
        /// Gets or sets the currency of the balance.
        /// </summary>
        public string BalanceCurrencyCode { get; set; }
    }
}
