// Stand-in for the Commerce Runtime: the customer manager, over the runtime's channel data and its outbox.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Keeps customers by account number, searches parties, handles account activation requests and mails customers.
    /// </summary>
    public class CustomerManager
    {
        private readonly CommerceRuntime runtime;

        private CustomerManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>
        /// Creates a customer manager.
        /// </summary>
        /// <param name="runtime">The runtime.</param>
        /// <returns>The manager.</returns>
        public static CustomerManager Create(CommerceRuntime runtime)
        {
            return new CustomerManager(runtime);
        }

        /// <summary>
        /// Gets a customer.
        /// </summary>
        /// <param name="accountNumber">The account number.</param>
        /// <returns>A copy of the customer, or null.</returns>
        public Customer GetCustomer(string accountNumber)
        {
            Customer customer;
            return this.runtime.Store.Customers.TryGetValue(accountNumber ?? string.Empty, out customer) ? customer.Clone() : null;
        }

        /// <summary>
        /// Creates a customer with a new account number and record ids; with NewCustomerPartyNumber, from that party's name and email.
        /// </summary>
        /// <param name="customer">The customer.</param>
        /// <returns>A copy of the created customer.</returns>
        public Customer CreateCustomer(Customer customer)
        {
            Customer created = customer.Clone();
            created.AccountNumber = "C" + this.runtime.NextNumber().ToString(CultureInfo.InvariantCulture);
            created.RecordId = this.runtime.NextNumber();
            if (!string.IsNullOrEmpty(customer.NewCustomerPartyNumber))
            {
                GlobalCustomer party = this.runtime.Store.Parties.FirstOrDefault(p => p.PartyNumber == customer.NewCustomerPartyNumber);
                created.FirstName = party.FirstName;
                created.LastName = party.LastName;
                created.Email = party.Email;
                party.AccountNumber = created.AccountNumber;
            }

            return this.Store(created);
        }

        /// <summary>
        /// Replaces a stored customer; new addresses get record ids.
        /// </summary>
        /// <param name="customer">The customer.</param>
        /// <returns>A copy of the stored customer.</returns>
        public Customer UpdateCustomer(Customer customer)
        {
            return this.Store(customer.Clone());
        }

        /// <summary>
        /// Finds the customers, and the parties with no account, whose email is the keyword.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <param name="settings">The query settings.</param>
        /// <returns>The customers and parties found.</returns>
        public PagedResult<GlobalCustomer> SearchCustomers(CustomerSearchCriteria criteria, QueryResultSettings settings)
        {
            IEnumerable<GlobalCustomer> customers = this.runtime.Store.Customers.Values
                .Select(c => new GlobalCustomer { AccountNumber = c.AccountNumber, Email = c.Email })
                .Concat(this.runtime.Store.Parties.Where(p => string.IsNullOrEmpty(p.AccountNumber)));
            return new PagedResult<GlobalCustomer>(customers.Where(c => string.Equals(c.Email, criteria.Keyword, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Records a pending account activation request (its token is the ActivationToken parameter) and mails it.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="emailTemplateId">The template id.</param>
        /// <param name="emailTemplateProperties">The template parameters.</param>
        public void SendAccountActivationEmailToCustomer(string emailAddress, string emailTemplateId, ICollection<NameValuePair> emailTemplateProperties)
        {
            NameValuePair token = emailTemplateProperties.FirstOrDefault(p => p.Name == "ActivationToken");
            this.runtime.Store.ActivationRequests.Add(new ActivationRequest { Email = emailAddress, Token = token == null ? null : token.Value });
            this.Send(emailAddress, emailTemplateId, emailTemplateProperties);
        }

        /// <summary>
        /// Checks that an account activation request is pending.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="activationToken">The token.</param>
        /// <exception cref="DataValidationException">No such request is pending.</exception>
        public void ValidateAccountActivationRequest(string emailAddress, string activationToken)
        {
            this.FindPendingRequest(emailAddress, activationToken);
        }

        /// <summary>
        /// Closes a pending account activation request.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <param name="activationToken">The token.</param>
        /// <exception cref="DataValidationException">No such request is pending.</exception>
        public void FinalizeAccountActivation(string emailAddress, string activationToken)
        {
            this.FindPendingRequest(emailAddress, activationToken).Finalized = true;
        }

        /// <summary>
        /// Mails a customer.
        /// </summary>
        /// <param name="customerId">The account number.</param>
        /// <param name="emailTemplateId">The template id.</param>
        /// <param name="emailTemplateProperties">The template parameters.</param>
        /// <exception cref="DataValidationException">The customer is not found.</exception>
        public void SendEmailToCustomer(string customerId, string emailTemplateId, ICollection<NameValuePair> emailTemplateProperties)
        {
            Customer customer = this.GetCustomer(customerId);
            if (customer == null)
            {
                throw new DataValidationException(DataValidationErrors.ObjectNotFound, "Customer {0} was not found.", customerId);
            }

            this.Send(customer.Email, emailTemplateId, emailTemplateProperties);
        }

        /// <summary>
        /// Gets a loyalty card of the channel.
        /// </summary>
        /// <param name="loyaltyCardNumber">The card number.</param>
        /// <returns>The card, or null when the channel does not know it.</returns>
        public LoyaltyCard GetLoyaltyCardStatus(string loyaltyCardNumber)
        {
            return this.runtime.Store.LoyaltyCards.FirstOrDefault(c => c.CardNumber == loyaltyCardNumber);
        }

        private Customer Store(Customer customer)
        {
            foreach (Address address in customer.Addresses.Where(a => a.RecordId == 0))
            {
                address.RecordId = this.runtime.NextNumber();
            }

            this.runtime.Store.Customers[customer.AccountNumber] = customer;
            return customer.Clone();
        }

        private ActivationRequest FindPendingRequest(string emailAddress, string activationToken)
        {
            ActivationRequest request = this.runtime.Store.ActivationRequests.FirstOrDefault(r =>
                string.Equals(r.Email, emailAddress, StringComparison.OrdinalIgnoreCase) && r.Token == activationToken && !r.Finalized);
            if (request == null)
            {
                throw new DataValidationException(DataValidationErrors.ObjectNotFound, "No pending account activation request for {0}.", emailAddress);
            }

            return request;
        }

        private void Send(string address, string templateId, IEnumerable<NameValuePair> parameters)
        {
            this.runtime.Outbox.Add(new EmailMessage { TemplateId = templateId, Address = address, Parameters = parameters.ToList() });
        }
    }
}
