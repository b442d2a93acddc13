namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Represents an address of a customer, a cart or a line.
    /// </summary>
    public class Address
    {
        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the address friendly name.
        /// </summary>
        public string AddressFriendlyName { get; set; }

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
        /// Gets or sets the district name.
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
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the email content.
        /// </summary>
        public string EmailContent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the address is deactivated.
        /// </summary>
        public bool Deactivate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the address is the primary one.
        /// </summary>
        public bool IsPrimary { get; set; }

        /// <summary>
        /// Gets or sets the address type.
        /// </summary>
        public AddressType AddressType { get; set; }
    }
}
