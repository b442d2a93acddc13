// Stand-in for the Commerce Runtime: the runtime, which keeps the channel's data in memory.
namespace Microsoft.Dynamics.Commerce.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// The commerce runtime: the managers work on its <see cref="Store" /> and send mail to its <see cref="Outbox" />.
    /// </summary>
    public class CommerceRuntime
    {
        private long lastNumber = 1000;

        /// <summary>
        /// Gets the channel's data, which the host fills.
        /// </summary>
        public ChannelStore Store { get; } = new ChannelStore();

        /// <summary>
        /// Gets the mail sent (stand-in for the mail service).
        /// </summary>
        public IList<EmailMessage> Outbox { get; } = new List<EmailMessage>();

        /// <summary>
        /// Gives a new number for record ids and account numbers.
        /// </summary>
        /// <returns>The number.</returns>
        internal long NextNumber()
        {
            return Interlocked.Increment(ref this.lastNumber);
        }
    }

    /// <summary>
    /// The data of the channel.
    /// </summary>
    public class ChannelStore
    {
        /// <summary>
        /// Gets or sets the channel id.
        /// </summary>
        public long ChannelId { get; set; } = 1;

        /// <summary>
        /// Gets the channel configuration.
        /// </summary>
        public ChannelConfiguration Configuration { get; } = new ChannelConfiguration();

        /// <summary>
        /// Gets the category hierarchy.
        /// </summary>
        public IList<Category> Categories { get; } = new List<Category>();

        /// <summary>
        /// Gets the products.
        /// </summary>
        public IList<Product> Products { get; } = new List<Product>();

        /// <summary>
        /// Gets the prices by product or variant id; a variant with no price of its own has its master's.
        /// </summary>
        public IDictionary<long, ProductPrice> Prices { get; } = new Dictionary<long, ProductPrice>();

        /// <summary>
        /// Gets the available quantities by product or variant id.
        /// </summary>
        public IDictionary<long, decimal> Inventory { get; } = new Dictionary<long, decimal>();

        /// <summary>
        /// Gets the tender types.
        /// </summary>
        public IList<TenderType> TenderTypes { get; } = new List<TenderType>();

        /// <summary>
        /// Gets the delivery options.
        /// </summary>
        public IList<DeliveryOption> DeliveryOptions { get; } = new List<DeliveryOption>();

        /// <summary>
        /// Gets the discount codes the channel knows, with the percentage each takes off a line.
        /// </summary>
        public IDictionary<string, decimal> DiscountCodes { get; } = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets the promotions by product or variant id.
        /// </summary>
        public IDictionary<long, IList<string>> Promotions { get; } = new Dictionary<long, IList<string>>();

        /// <summary>
        /// Gets the loyalty cards.
        /// </summary>
        public IList<LoyaltyCard> LoyaltyCards { get; } = new List<LoyaltyCard>();

        /// <summary>
        /// Gets the parties that may have no customer account yet.
        /// </summary>
        public IList<GlobalCustomer> Parties { get; } = new List<GlobalCustomer>();

        /// <summary>
        /// Gets the carts by id.
        /// </summary>
        public IDictionary<string, Cart> Carts { get; } = new Dictionary<string, Cart>();

        /// <summary>
        /// Gets the customers by account number.
        /// </summary>
        public IDictionary<string, Customer> Customers { get; } = new Dictionary<string, Customer>();

        /// <summary>
        /// Gets the account activation requests.
        /// </summary>
        internal IList<ActivationRequest> ActivationRequests { get; } = new List<ActivationRequest>();
    }

    /// <summary>
    /// A mail in the outbox.
    /// </summary>
    public class EmailMessage
    {
        /// <summary>
        /// Gets or sets the template id.
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// Gets or sets the address it goes to.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the template parameters.
        /// </summary>
        public IList<NameValuePair> Parameters { get; set; }
    }

    /// <summary>
    /// A pending or finalized account activation request.
    /// </summary>
    internal class ActivationRequest
    {
        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the request is finalized.
        /// </summary>
        public bool Finalized { get; set; }
    }
}
