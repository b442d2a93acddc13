namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Address = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Address;
    using Customer = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Customer;

    /// <summary>
    /// Controller class for getting, creating and mutating customers.
    /// </summary>
    public class CustomerController : ControllerBase
    {
        /// <summary>
        /// Authorization Manager.
        /// </summary>
        private IAuthorizationManager authorizationManagerValue = null;

        /// <summary>
        /// This error is thrown to the caller when no customer exists for the given email. Callers can check for this error code
        /// and take corresponding actions.
        /// </summary>
        private const string NoCustomerExistsWithGivenEmailError = "NoCustomerExistsWithGivenEmailError";

        /// <summary>
        /// Sets the Authorization Manager.
        /// </summary>
        /// <param name="manager">AuthorizationManager.</param>
        public void SetAuthorizationManager(IAuthorizationManager manager)
        {
            this.AuthorizationManager = manager;
        }

        /// <summary>
        /// Gets the customer details.
        /// </summary>
        /// <param name="accountNumber">Customer Account Number.</param>
        /// <returns>Customer object.</returns>
        public virtual Customer GetCustomer(string accountNumber)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            var customer = customerManager.GetCustomer(accountNumber);
            if (customer == null)
            {
                return null;
            }

            return CustomerMapper.ConvertToViewModel(customer);
        }

        /// <summary>
        /// Create an anonymous customer with addresses
        /// for the for a new customer who is registering on the storefront.
        /// </summary>
        /// <param name="customer">Customer detail.</param>
        /// <param name="userId">UserId.</param>
        /// <returns>Returns created customer object.</returns>
        public virtual Customer CreateCustomer(Customer customer, string userId)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            var dmCustomer = new Commerce.Runtime.DataModel.Customer();

            // Prepare DataModel customer from ViewModel customer
            dmCustomer = CustomerMapper.UpdateDataModel(dmCustomer, customer);

            // The customer is created before the map is written. If writing the map throws, for
            // example because no authorization manager is set, the created customer remains
            // without a map.
            var returnedCustomer = customerManager.CreateCustomer(dmCustomer);
            this.CreateUserCustomerMap(returnedCustomer, userId);
            Customer returnedViewModel = CustomerMapper.ConvertToViewModel(returnedCustomer);

            return returnedViewModel;
        }

        /// <summary>
        /// Creates an anonymous customer through email and returns customer object.
        /// </summary>
        /// <param name="emailAddress">Email.</param>
        /// <param name="activationToken">Activation token sent in activation url.</param>
        /// <param name="userId">UserId.</param>
        /// <returns>Returns created customer object.</returns>
        public virtual Customer CreateCustomerByEmail(string emailAddress, string activationToken, string userId)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());

            // Validate the activation request
            customerManager.ValidateAccountActivationRequest(emailAddress, activationToken);

            // The activation request has already been validated at this point, so an invalid email
            // and token pair throws before any search or customer creation.
            var customerSearchCriteria = new CustomerSearchCriteria
            {
                Keyword = emailAddress
            };

            // Search the dataverse to check if a customer exists with the given email address.
            GlobalCustomer globalCustomer = customerManager.SearchCustomers(customerSearchCriteria, new QueryResultSettings()).Results.FirstOrDefault();

            // Only the first search hit is used. When there is no hit at all, the method throws a
            // DataValidationException carrying NoCustomerExistsWithGivenEmailError, so callers can
            // branch on that code.
            if (globalCustomer == null)
            {
                string errorMessage = string.Format(CultureInfo.CurrentCulture, "Customer not found for the provided email address: {0}.", emailAddress);
                throw new DataValidationException(NoCustomerExistsWithGivenEmailError, errorMessage);
            }

            // The user-customer map is written before activation is finalized. If writing the map
            // throws, the activation stays open and the same email and token can be used again.
            Customer viewModelCustomer = null;
            Commerce.Runtime.DataModel.Customer dmCustomer = null;

            // If there is a global customer but they don't have an account number, there is no posted customer in D365FO.
            // We create a minimal customer in dataverse for the user to be integrated with.
            if (string.IsNullOrEmpty(globalCustomer.AccountNumber))
            {
                // A global customer without an account number gets a new customer that carries
                // only its party number. This binds the new record to the existing party instead
                // of creating an unrelated one.
                var newCustomer = new Commerce.Runtime.DataModel.Customer();
                newCustomer.NewCustomerPartyNumber = globalCustomer.PartyNumber;
                dmCustomer = customerManager.CreateCustomer(newCustomer);
            }
            else
            {
                // The global customer already has an account number, retrieve the associated cdm contact with this account number.
                dmCustomer = customerManager.GetCustomer(globalCustomer.AccountNumber);
            }

            // Make the user-customer map entry. This is done so that the user can get authenticated and get treated as a returning user.
            this.CreateUserCustomerMap(dmCustomer, userId);

            // Finalize the account activation process so that the user isn't prompted to verify again.
            customerManager.FinalizeAccountActivation(emailAddress, activationToken);

            // Convert the dataverse customer 
            viewModelCustomer = CustomerMapper.ConvertToViewModel(dmCustomer);

            return viewModelCustomer;
        }

        /// <summary>
        /// Search customers based on email address.
        /// </summary>
        /// <param name="emailAddress">Email.</param>
        /// <returns>Boolean parameter.</returns>
        public virtual bool SearchCustomers(string emailAddress)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());

            var customerSearchCriteria = new CustomerSearchCriteria
            {
                Keyword = emailAddress
            };
            PagedResult<GlobalCustomer> existingCustomer = customerManager.SearchCustomers(customerSearchCriteria, new QueryResultSettings());
            // True for any hit, including a global customer that has no account number yet.
            return existingCustomer.Results.Any();
        }

        /// <summary>
        /// Search user by email address and return customer id if exist.
        /// </summary>
        /// <param name="emailAddress">Email addres.</param>
        /// <returns>Customer id.</returns>
        public virtual string SearchCustomersAndReturnCustomerId(string emailAddress)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());

            var customerSearchCriteria = new CustomerSearchCriteria
            {
                Keyword = emailAddress
            };
            PagedResult<GlobalCustomer> existingCustomer = customerManager.SearchCustomers(customerSearchCriteria, new QueryResultSettings());

            if (existingCustomer.Results.Any())
            {
                // The account number of the first hit is returned as stored. For a global customer
                // without a posted account it can be null or empty, so a null result does not
                // prove that no customer matched.
                return existingCustomer.Results[0].AccountNumber;
            }

            return null;
        }

        /// <summary>
        /// Update the Customer's profile.
        /// </summary>
        /// <param name="customer">Customer.</param>
        public virtual void UpdateCustomer(Customer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            
            var dmCustomer = customerManager.GetCustomer(customer.AccountNumber);
            // The view model is mapped onto the stored record rather than onto a new customer.
            dmCustomer = CustomerMapper.UpdateDataModel(dmCustomer, customer);

            customerManager.UpdateCustomer(dmCustomer);
        }

        /// <summary>
        /// Gets the addresses associated with customer.
        /// </summary>
        /// <param name="accountNumber">Customer Account Number.</param>
        /// <param name="updatedAddresses">Updated addresses.</param>
        public virtual void UpdateAddresses(string accountNumber, IEnumerable<Address> updatedAddresses)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());

            var customer = customerManager.GetCustomer(accountNumber);

            // An unknown account number is ignored without an error and nothing is written.
            if (customer == null)
            {
                return;
            }

            customer = CustomerMapper.ConvertToDataModel(customer, updatedAddresses);
            customerManager.UpdateCustomer(customer);
        }

        /// <summary>
        /// Gets the addresses associated with customer.
        /// </summary>
        /// <param name="accountNumber">Customer Account Number.</param>
        /// <returns>List of addresses or null.</returns>
        public virtual Collection<Address> GetAddresses(string accountNumber)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            var customer = customerManager.GetCustomer(accountNumber);

            // Null here means the account was not found.
            if (customer == null)
            {
                return null;
            }

            var addresses = CustomerMapper.ConvertToViewModel(customer.Addresses);
            return addresses;
        }

        /// <summary>
        /// Associates the customer with logged in user.
        /// </summary>
        /// <param name="email">Email.</param>
        /// <param name="givenName">The given name.</param>
        /// <param name="surname">The Surname.</param>
        /// <param name="userId">UserId.</param>
        /// <returns>Returns Customer Account Number.</returns>
        public virtual string AssociateCustomer(string email, string givenName, string surname, string userId)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());

            Commerce.Runtime.DataModel.Customer dataModelCustomer;
            string firstName = !string.IsNullOrWhiteSpace(givenName) ? givenName : email;

            // Language is the name of the current UI culture, for example "en-US".
            dataModelCustomer = new Commerce.Runtime.DataModel.Customer() { Email = email, FirstName = firstName, LastName = surname, Language = CultureInfo.CurrentUICulture.ToString() };
            dataModelCustomer = customerManager.CreateCustomer(dataModelCustomer);

            CreateUserCustomerMap(dataModelCustomer, userId);
            return dataModelCustomer.AccountNumber;
        }

        /// <summary>
        /// Get customer ID by email address.
        /// Returns non-null result only if an active user-customer-map is found for the email.
        /// </summary>
        /// <param name="emailAddress">User email.</param>
        /// <returns>Account number.</returns>
        public virtual string GetRegisteredCustomerIdByEmailAddress(string emailAddress)
        {
            // The lookup key is the email address with a fixed prefix. Only a map stored under
            // exactly this key is found.
            string userId = "f|%|" + emailAddress;

            UserCustomerMap userCustomerMap;
            // A map that exists but is not Active yields null, the same result as no map at all.
            if (this.AuthorizationManager.TryReadCustomerMap(
                userId,
                out userCustomerMap) &&
                userCustomerMap.Status == UserCustomerMapStatus.Active)
            {
                return userCustomerMap.CustomerId;
            }

            return null;
        }

        /// <summary>
        /// Send an email to customer.
        /// </summary>
        /// <param name="customerId">The unique identifier of the customer.</param>
        /// <param name="templateId">id of made template.</param>
        /// <param name="activationUrl">The activation URL for the customer account.</param>
        public virtual void SendEmailToCustomer(string customerId, string templateId, string activationUrl)
        {
            // The names are the template keys passed as written. Note "ActivationUrl" here versus
            // "ActivationLink" in the account activation email.
            var templateParam = new Collection<NameValuePair>()
            {
                new NameValuePair { Name = "ActivationUrl", Value = activationUrl }
            };

            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            customerManager.SendEmailToCustomer(customerId, templateId, templateParam);
        }

        /// <summary>
        /// Send an email to verify an email address in dataverse after an anonymous user checks out.
        /// </summary>
        /// <param name="emailAddress">The unique identifier of the customer.</param>
        /// <param name="emailTemplateId">The unique identifier of the template used to send the email.</param>
        /// <param name="customerName">The guest customer's name or first name.</param>
        /// <param name="activationUrl">The action URL which the customer can visit to activate their user.</param>
        /// <param name="activationToken">The account activation token used to identify the request.</param>
        /// <param name="storefrontName">The name of the storefront. </param>
        public virtual void SendAccountActivationEmailToCustomer(string emailAddress, string emailTemplateId, string customerName, string activationUrl, string activationToken, string storefrontName)
        {
            var templateParam = new Collection<NameValuePair>()
            {
                new NameValuePair { Name = "customername", Value = customerName },
                new NameValuePair { Name = "ActivationLink", Value = activationUrl },
                new NameValuePair { Name = "CompanyName", Value = storefrontName },
                new NameValuePair { Name = "ActivationToken", Value = activationToken }
            };

            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            customerManager.SendAccountActivationEmailToCustomer(emailAddress, emailTemplateId, templateParam);
        }

        /// <summary>
        /// Validates an account activation request.
        /// </summary>
        /// <param name="emailAddress">The email address of the customer whose account activation request is being validated.</param>
        /// <param name="activationToken">The account activation token used to identify the request.</param>
        public virtual void ValidateAccountActivationRequest(string emailAddress, string activationToken)
        {
            var customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
            customerManager.ValidateAccountActivationRequest(emailAddress, activationToken);
        }

        /// <summary>
        /// Create a customer-user mapping.
        /// </summary>
        /// <param name="dmCustomer">The CDM (Common Data Model) customer entity used to create the map.</param>
        /// <param name="userId"> system user(B2B) user object.</param>
        protected virtual void CreateUserCustomerMap(Commerce.Runtime.DataModel.Customer dmCustomer, string userId)
        {
            // Checked before AccountNumber is read, so a missing customer fails with the parameter
            // name.
            if (dmCustomer == null)
            {
                throw new ArgumentNullException(nameof(dmCustomer));
            }

            // Every map is created Active and stamped as verified at the current UTC time. No
            // other status is ever set here.
            UserCustomerMap userCustomerMap = new UserCustomerMap
            {
                CustomerId = dmCustomer.AccountNumber,
                CustomerVerifiedDateTime = DateTime.UtcNow,
                Status = UserCustomerMapStatus.Active,
                UserId = userId
            };
            this.AuthorizationManager.CreateUserCustomerMap(userCustomerMap);
        }

        /// <summary>
        /// The template ID of the reset password template.
        /// </summary>
        public static readonly string ResetPasswordEmailTemplate = "ResetPass";

        /// <summary>
        /// Gets the AuthorizationManager.
        /// </summary>
        protected IAuthorizationManager AuthorizationManager
        {
            // Every member that reads the map store goes through this getter. CreateCustomer,
            // CreateCustomerByEmail, AssociateCustomer and GetRegisteredCustomerIdByEmailAddress
            // therefore throw InvalidOperationException until SetAuthorizationManager has been
            // called. Passing null to SetAuthorizationManager puts the controller back into that
            // state.
            get
            {
                if (this.authorizationManagerValue == null)
                {
                    throw new InvalidOperationException($"This call requires the Authorization Manager to be initialized by calling {nameof(this.SetAuthorizationManager)} method.");
                }

                return this.authorizationManagerValue;
            }

            private set
            {
                this.authorizationManagerValue = value;
            }
        }
    }
}
