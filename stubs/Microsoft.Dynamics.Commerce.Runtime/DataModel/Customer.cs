// Stand-in for the Commerce Runtime: the customer entities of its data model.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The type of an address.
    /// </summary>
    public enum AddressType
    {
        /// <summary>
        /// Not set.
        /// </summary>
        None,

        /// <summary>
        /// An invoice address.
        /// </summary>
        Invoice,

        /// <summary>
        /// A delivery address.
        /// </summary>
        Delivery
    }

    /// <summary>
    /// A customer.
    /// </summary>
    public class Customer
    {
        /// <summary>
        /// Gets or sets the account number.
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the party number of an existing party that a new customer is made from.
        /// </summary>
        public string NewCustomerPartyNumber { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the middle name.
        /// </summary>
        public string MiddleName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the phone extension.
        /// </summary>
        public string PhoneExt { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the addresses.
        /// </summary>
        public IList<Address> Addresses { get; set; } = new List<Address>();

        /// <summary>
        /// Gets the primary address.
        /// </summary>
        /// <returns>The primary address, or null.</returns>
        public Address GetPrimaryAddress()
        {
            return this.Addresses.FirstOrDefault(a => a != null && a.IsPrimary);
        }

        /// <summary>
        /// Copies the customer and its addresses.
        /// </summary>
        /// <returns>The copy.</returns>
        internal Customer Clone()
        {
            Customer copy = (Customer)this.MemberwiseClone();
            copy.Addresses = this.Addresses.Where(a => a != null).Select(a => a.Clone()).ToList();
            return copy;
        }
    }

    /// <summary>
    /// An address.
    /// </summary>
    public class Address
    {
        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the attention to.
        /// </summary>
        public string AttentionTo { get; set; }

        /// <summary>
        /// Gets or sets the street.
        /// </summary>
        public string Street { get; set; }

        /// <summary>
        /// Gets or sets the street number.
        /// </summary>
        public string StreetNumber { get; set; }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the county.
        /// </summary>
        public string County { get; set; }

        /// <summary>
        /// Gets or sets the district.
        /// </summary>
        public string DistrictName { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the zip code.
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Gets or sets the country (three letter ISO region name).
        /// </summary>
        public string ThreeLetterISORegionName { get; set; }

        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the address is deactivated.
        /// </summary>
        public bool Deactivate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the address is primary.
        /// </summary>
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Gets or sets the address type.
        /// </summary>
        public AddressType AddressType { get; set; }

        /// <summary>
        /// Copies the address.
        /// </summary>
        /// <returns>The copy.</returns>
        internal Address Clone()
        {
            return (Address)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// What a customer search looks for.
    /// </summary>
    public class CustomerSearchCriteria
    {
        /// <summary>
        /// Gets or sets the keyword: an email address.
        /// </summary>
        public string Keyword { get; set; }
    }

    /// <summary>
    /// A party: a customer, or a person known to the channel that has no customer account yet.
    /// </summary>
    public class GlobalCustomer
    {
        /// <summary>
        /// Gets or sets the account number; empty for a party with no account.
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Gets or sets the party number.
        /// </summary>
        public string PartyNumber { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        public string Email { get; set; }
    }

    /// <summary>
    /// A name and a value.
    /// </summary>
    public class NameValuePair
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get; set; }
    }
}
