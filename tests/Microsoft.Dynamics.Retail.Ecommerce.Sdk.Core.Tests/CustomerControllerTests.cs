/*
 * Drives the customer controller through the calls a storefront makes, then reads the results back
 * through the same controller and through the authorization manager it was given. Most tests start
 * from the CreateCustomer helper, which stores Ann Lee with a Home and a Work address. Each test
 * uses a fresh random email and its own user id, so tests do not find each other's customers in
 * the store reached through the static Channel. The controller must get its configuration and
 * authorization manager before any call. The last two tests call the static address rules of
 * CustomerMapper directly, with no controller.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Tests
{
    using System;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using StorefrontStandIn;
    using Xunit;
    using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// The calls of <see cref="CustomerController" />, made as a storefront makes them, and the address rules of <see cref="CustomerMapper" />.
    /// </summary>
    public class CustomerControllerTests
    {
        /// <summary>
        /// The same instance is handed to the controller in the constructor, so the maps the
        /// controller writes can be read back here with TryReadCustomerMap.
        /// </summary>
        private readonly AuthorizationManager authorizationManager = new AuthorizationManager();
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test gets its own
        /// controller and manager. Stored customers, parties and mail live in Channel.Runtime and
        /// are shared by all tests.
        /// </summary>
        private readonly CustomerController controller = new CustomerController();

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerControllerTests" /> class: a controller with the storefront's configuration and an authorization manager.
        /// </summary>
        public CustomerControllerTests()
        {
            // Both setters must run before any controller call; the last assertion of the first
            // test shows that an unconfigured controller throws InvalidOperationException from
            // CreateCustomer.
            this.controller.SetConfiguration(Channel.Configuration);
            this.controller.SetAuthorizationManager(this.authorizationManager);
        }

        /// <summary>
        /// Create customer stores it with addresses and maps the user.
        /// </summary>
        [Fact]
        public void CreateCustomerStoresItWithAddressesAndMapsTheUser()
        {
            Customer created = this.CreateCustomer(NewEmail(), "user-create");

            UserCustomerMap map;
            // The user id passed to CreateCustomer is the key of the map, and the map points at
            // the new account number with Active status.
            Assert.True(this.authorizationManager.TryReadCustomerMap("user-create", out map));
            Assert.Equal(created.AccountNumber, map.CustomerId);
            Assert.Equal(UserCustomerMapStatus.Active, map.Status);
            Assert.False(string.IsNullOrEmpty(created.AccountNumber));
            Assert.Equal(2, created.Addresses.Count());
            // Creating the customer gives every address a record id other than zero.
            Assert.All(created.Addresses, a => Assert.NotEqual(0, a.RecordId));
            // The helper passes the same Home instance both in the list and as PrimaryAddress.
            Assert.Equal("Home", created.PrimaryAddress.Name);
            // This controller never had SetConfiguration or SetAuthorizationManager called on it.
            Assert.Throws<InvalidOperationException>(() => new CustomerController().CreateCustomer(new Customer { Email = NewEmail() }, "user"));
        }

        /// <summary>
        /// Get customer gives the stored customer or null.
        /// </summary>
        [Fact]
        public void GetCustomerGivesTheStoredCustomerOrNull()
        {
            string email = NewEmail();
            string accountNumber = this.CreateCustomer(email, "user-get").AccountNumber;

            Customer customer = this.controller.GetCustomer(accountNumber);

            Assert.Equal(email, customer.Email);
            Assert.Equal("Ann", customer.FirstName);
            // Addresses come back in the order they were given at creation, Home before Work.
            Assert.Equal(new[] { "Home", "Work" }, customer.Addresses.Select(a => a.Name));
            Assert.Equal("Springfield", customer.PrimaryAddress.City);
            // An unknown account number gives null, not an exception.
            Assert.Null(this.controller.GetCustomer("no-such-account"));
        }

        /// <summary>
        /// Update customer stores what is set and keeps what is left null.
        /// </summary>
        [Fact]
        public void UpdateCustomerStoresWhatIsSetAndKeepsWhatIsLeftNull()
        {
            string accountNumber = this.CreateCustomer(NewEmail(), "user-update").AccountNumber;
            Customer stored = this.controller.GetCustomer(accountNumber);
            // Only the street of the primary address changes; its record id is kept, so the update
            // can find the stored row.
            stored.PrimaryAddress.Street = "Elm St";

            // Email and LastName are left null here, and the assertions below show the stored
            // values survive. Only FirstName and Phone are replaced.
            this.controller.UpdateCustomer(new Customer { AccountNumber = accountNumber, FirstName = "Anna", Phone = "555-0199", Addresses = stored.Addresses, PrimaryAddress = stored.PrimaryAddress });

            Customer updated = this.controller.GetCustomer(accountNumber);
            Assert.Equal("Anna", updated.FirstName);
            Assert.Equal("Lee", updated.LastName);
            Assert.Equal(stored.Email, updated.Email);
            Assert.Equal("555-0199", updated.Phone);
            Assert.Equal("Elm St", updated.PrimaryAddress.Street);
            // Same record id before and after, so the street change updated the stored address in
            // place and did not add one.
            Assert.Equal(stored.PrimaryAddress.RecordId, updated.PrimaryAddress.RecordId);
            Assert.Equal(2, updated.Addresses.Count());
            // This second update leaves FirstName and PrimaryAddress null and sets only LastName.
            this.controller.UpdateCustomer(new Customer { AccountNumber = accountNumber, LastName = "Lo", Addresses = updated.Addresses });
            Assert.Equal("Lo", this.controller.GetCustomer(accountNumber).LastName);
        }

        /// <summary>
        /// Update addresses updates known addresses in place and adds new ones.
        /// </summary>
        [Fact]
        public void UpdateAddressesUpdatesKnownAddressesInPlaceAndAddsNewOnes()
        {
            string accountNumber = this.CreateCustomer(NewEmail(), "user-addresses").AccountNumber;
            // Home is read from the store, so it carries its record id.
            Address home = this.controller.GetAddresses(accountNumber).Single(a => a.Name == "Home");
            Address work = this.controller.GetAddresses(accountNumber).Single(a => a.Name == "Work");
            home.City = "Capital City";
            // A new Address with record id 0 but the same field values as the stored Work address,
            // so it can only be matched by value.
            Address workBySameValues = Work();
            // A differing phone does not stop the value match: the stored Work has no phone and
            // this one has one.
            workBySameValues.Phone = "555-0123";

            // Cabin has no record id and matches no stored address by value, so it is added. That
            // gives 3 addresses after the call.
            this.controller.UpdateAddresses(accountNumber, new[] { home, workBySameValues, new Address { Name = "Cabin", City = "Lakeside" } });

            var addresses = this.controller.GetAddresses(accountNumber);
            Assert.Equal(home.RecordId, addresses.Single(a => a.Name == "Home").RecordId);
            Assert.Equal("Capital City", addresses.Single(a => a.Name == "Home").City);
            // Work keeps its record id, so it was matched by value and updated, not added again.
            Assert.Equal(work.RecordId, addresses.Single(a => a.Name == "Work").RecordId);
            Assert.Equal("555-0123", addresses.Single(a => a.Name == "Work").Phone);
            Assert.NotEqual(0, addresses.Single(a => a.Name == "Cabin").RecordId);
            Assert.Equal(3, addresses.Count);
            // An unknown account gives null, not an empty list.
            Assert.Null(this.controller.GetAddresses("no-such-account"));
        }

        /// <summary>
        /// Search customers finds a stored email.
        /// </summary>
        [Fact]
        public void SearchCustomersFindsAStoredEmail()
        {
            string email = NewEmail();
            string accountNumber = this.CreateCustomer(email, "user-search").AccountNumber;

            // SearchCustomers answers only whether the email exists; the second form returns the
            // account number, or null when there is no match.
            Assert.True(this.controller.SearchCustomers(email));
            Assert.Equal(accountNumber, this.controller.SearchCustomersAndReturnCustomerId(email));
            Assert.False(this.controller.SearchCustomers(NewEmail()));
            Assert.Null(this.controller.SearchCustomersAndReturnCustomerId(NewEmail()));
        }

        /// <summary>
        /// Associate customer makes a customer named by the email when the given name is empty.
        /// </summary>
        [Fact]
        public void AssociateCustomerMakesACustomerNamedByTheEmailWhenTheGivenNameIsEmpty()
        {
            string email = NewEmail();

            // A first name of a single space counts as empty, so the email is stored as the first
            // name, as the next assertions show.
            string accountNumber = this.controller.AssociateCustomer(email, " ", "Doe", "user-associate");

            Customer customer = this.controller.GetCustomer(accountNumber);
            Assert.Equal(email, customer.FirstName);
            Assert.Equal("Doe", customer.LastName);
            UserCustomerMap map;
            Assert.True(this.authorizationManager.TryReadCustomerMap("user-associate", out map));
            Assert.Equal(accountNumber, map.CustomerId);
        }

        /// <summary>
        /// Get registered customer id by email address needs an active map.
        /// </summary>
        [Fact]
        public void GetRegisteredCustomerIdByEmailAddressNeedsAnActiveMap()
        {
            string email = NewEmail();
            string pendingEmail = NewEmail();
            // The user id is built from the prefix and the email, and this is the map the email
            // lookup finds.
            string accountNumber = this.CreateCustomer(email, "f|%|" + email).AccountNumber;
            // A Pending map for another email that points at the same account. The lookup returns
            // null for it, so only an Active map counts.
            this.authorizationManager.CreateUserCustomerMap(new UserCustomerMap { UserId = "f|%|" + pendingEmail, CustomerId = accountNumber, Status = UserCustomerMapStatus.Pending });

            Assert.Equal(accountNumber, this.controller.GetRegisteredCustomerIdByEmailAddress(email));
            Assert.Null(this.controller.GetRegisteredCustomerIdByEmailAddress(pendingEmail));
            Assert.Null(this.controller.GetRegisteredCustomerIdByEmailAddress(NewEmail()));
        }

        /// <summary>
        /// Account activation mails validates and creates the customer of a party.
        /// </summary>
        [Fact]
        public void AccountActivationMailsValidatesAndCreatesTheCustomerOfAParty()
        {
            string email = NewEmail();
            // A party with no customer account is put straight into the store, so the activation
            // flow must create the account from it.
            Channel.Runtime.Store.Parties.Add(new DataModel.GlobalCustomer { PartyNumber = "PTY-" + email, FirstName = "Pat", LastName = "Guest", Email = email });

            // Arguments are the email, template id, customer name, activation link, token and
            // company name.
            this.controller.SendAccountActivationEmailToCustomer(email, "Activate", "Pat", "https://shop.test/activate", "token-1", "Shop");
            // The right token validates without throwing; a different token throws
            // DataValidationException.
            this.controller.ValidateAccountActivationRequest(email, "token-1");
            var wrongToken = Assert.Throws<DataValidationException>(() => this.controller.ValidateAccountActivationRequest(email, "token-2"));
            // The new customer takes its first name and email from the party, and the user id is
            // mapped to the new account.
            Customer created = this.controller.CreateCustomerByEmail(email, "token-1", "user-pat");

            EmailMessage mail = Channel.Runtime.Outbox.Last(m => m.Address == email);
            Assert.Equal("Activate", mail.TemplateId);
            // The mail parameters come in this order, with the company name before the token,
            // which is not the order of the call's arguments.
            Assert.Equal(
                new[] { "customername=Pat", "ActivationLink=https://shop.test/activate", "CompanyName=Shop", "ActivationToken=token-1" },
                mail.Parameters.Select(p => p.Name + "=" + p.Value));
            Assert.Equal("Pat", created.FirstName);
            Assert.Equal(email, created.Email);
            Assert.Equal(created.AccountNumber, this.controller.SearchCustomersAndReturnCustomerId(email));
            UserCustomerMap map;
            Assert.True(this.authorizationManager.TryReadCustomerMap("user-pat", out map));
            Assert.Equal(created.AccountNumber, map.CustomerId);
            // After the customer is created, the same token fails validation, so the token cannot
            // be used twice.
            Assert.Throws<DataValidationException>(() => this.controller.ValidateAccountActivationRequest(email, "token-1"));
        }

        /// <summary>
        /// Create customer by email gives an existing customer and refuses an email with none.
        /// </summary>
        [Fact]
        public void CreateCustomerByEmailGivesAnExistingCustomerAndRefusesAnEmailWithNone()
        {
            string email = NewEmail();
            string unknownEmail = NewEmail();
            string accountNumber = this.CreateCustomer(email, "user-existing").AccountNumber;
            this.controller.SendAccountActivationEmailToCustomer(email, "Activate", "Ann", "https://shop.test/activate", "token-a", "Shop");
            // The mail is sent even though this email has neither a customer nor a party.
            this.controller.SendAccountActivationEmailToCustomer(unknownEmail, "Activate", "Nobody", "https://shop.test/activate", "token-b", "Shop");

            // When the email already has a customer, that customer is returned instead of a second
            // one being made.
            Customer existing = this.controller.CreateCustomerByEmail(email, "token-a", "user-existing-2");
            // A valid token does not help when the email has neither a customer nor a party.
            var none = Assert.Throws<DataValidationException>(() => this.controller.CreateCustomerByEmail(unknownEmail, "token-b", "user-none"));

            Assert.Equal(accountNumber, existing.AccountNumber);
            Assert.Equal("NoCustomerExistsWithGivenEmailError", none.ErrorResourceId);
        }

        /// <summary>
        /// Send email to customer mails the reset template with the activation URL.
        /// </summary>
        [Fact]
        public void SendEmailToCustomerMailsTheResetTemplateWithTheActivationUrl()
        {
            string email = NewEmail();
            string accountNumber = this.CreateCustomer(email, "user-mail").AccountNumber;

            // The reset template is sent with one parameter, ActivationUrl, holding the link.
            this.controller.SendEmailToCustomer(accountNumber, CustomerController.ResetPasswordEmailTemplate, "https://shop.test/reset");

            EmailMessage mail = Channel.Runtime.Outbox.Last(m => m.Address == email);
            Assert.Equal(CustomerController.ResetPasswordEmailTemplate, mail.TemplateId);
            Assert.Equal("ActivationUrl=https://shop.test/reset", mail.Parameters.Select(p => p.Name + "=" + p.Value).Single());
        }

        /// <summary>
        /// Address value comparer compares the address fields ignoring case and nulls.
        /// </summary>
        [Fact]
        public void AddressValueComparerComparesTheAddressFieldsIgnoringCaseAndNulls()
        {
            // The stored side is the runtime data model, which holds the country as
            // ThreeLetterISORegionName and has a phone the compared side lacks.
            var stored = new DataModel.Address { Name = "Work", Street = "Office Rd", StreetNumber = "9", City = "Shelbyville", ZipCode = "22222", ThreeLetterISORegionName = "USA", Phone = "555-0000" };
            Address sameValues = Work();
            // Changing only the case of the city still matches.
            sameValues.City = "SHELBYVILLE";
            // An empty county matches the stored null county.
            sameValues.County = string.Empty;
            Address otherZip = Work();
            // One changed digit in the zip code is enough to fail the match.
            otherZip.ZipCode = "22223";

            Assert.True(CustomerMapper.AddressValueComparer(stored, sameValues));
            Assert.False(CustomerMapper.AddressValueComparer(stored, otherZip));
        }

        /// <summary>
        /// Update data model adds a primary address that no stored address matches as the only primary.
        /// </summary>
        [Fact]
        public void UpdateDataModelAddsAnUnmatchedPrimaryAddressAsTheOnlyPrimary()
        {
            // Home and Work have record ids 7 and 8, but the target data model customer is empty,
            // so neither finds a stored match.
            Address home = Home();
            home.RecordId = 7;
            Address work = Work();
            work.RecordId = 8;
            var cabin = new Address { Name = "Cabin", City = "Lakeside" };

            // Home comes from the helper with IsPrimary true, yet after the mapping Cabin is the
            // only primary, so the PrimaryAddress setting wins.
            DataModel.Customer added = CustomerMapper.UpdateDataModel(new DataModel.Customer(), new Customer { Addresses = new[] { home, work }, PrimaryAddress = cabin });

            // The unmatched primary is appended after the listed addresses, giving Home, Work,
            // Cabin.
            Assert.Equal(new[] { "Home", "Work", "Cabin" }, added.Addresses.Select(a => a.Name));
            Assert.Equal("Cabin", added.Addresses.Single(a => a.IsPrimary).Name);
        }

        /// <summary>
        /// The Guid in "N" format is 32 hexadecimal digits with no hyphens, so each call gives an
        /// email no other test uses.
        /// </summary>
        private static string NewEmail()
        {
            return Guid.NewGuid().ToString("N") + "@example.com";
        }

        private static Address Home()
        {
            // Country "USA" here is compared with the data model's ThreeLetterISORegionName in the
            // address comparer test.
            return new Address { Name = "Home", Street = "Main St", StreetNumber = "1", City = "Springfield", ZipCode = "11111", Country = "USA", IsPrimary = true };
        }

        private static Address Work()
        {
            return new Address { Name = "Work", Street = "Office Rd", StreetNumber = "9", City = "Shelbyville", ZipCode = "22222", Country = "USA" };
        }

        /// <summary>
        /// Creates Ann Lee with phone 555-0100 and the Home and Work addresses, with Home as
        /// primary, for the given email and user id.
        /// </summary>
        private Customer CreateCustomer(string email, string userId)
        {
            Address home = Home();
            var customer = new Customer { Email = email, FirstName = "Ann", LastName = "Lee", Phone = "555-0100", Addresses = new[] { home, Work() }, PrimaryAddress = home };
            return this.controller.CreateCustomer(customer, userId);
        }
    }
}
