namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Commerce.Runtime.DataModel;

    /// <summary>
    /// This class handles all stuff related to mapping.
    /// </summary>
    public static class CustomerMapper
    {
        /// <summary>
        /// Handles conversion of Commerce Data Models Customer object
        /// to Customer view model containing customer related stuff.
        /// </summary>
        /// <param name="customer">Commerce Data Models object containing customer related details.</param>
        /// <returns>Converted Models Customer object.</returns>
        internal static Models.Customer ConvertToViewModel(Commerce.Runtime.DataModel.Customer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            // Addresses goes to the collection overload, which throws ArgumentNullException for a
            // null sequence. A customer with no address list therefore fails here rather than
            // mapping to an empty list.
            Models.Customer customerViewModel = new Models.Customer()
            {
                AccountNumber = customer.AccountNumber,
                Addresses = ConvertToViewModel(customer.Addresses),
                Email = customer.Email,
                FirstName = customer.FirstName,
                LastName = customer.LastName,
                MiddleName = customer.MiddleName,
                Phone = customer.Phone,
                PhoneExt = customer.PhoneExt,
                RecordId = customer.RecordId,
                Url = customer.Url,
                PrimaryAddress = AddressMapper.ConvertToViewModel(customer.GetPrimaryAddress()),
            };

            return customerViewModel;
        }

        /// <summary>
        /// Handles conversion of Commerce Data Models address to Address view model containing address related stuff.
        /// </summary>
        /// <param name="addresses">Commerce Data Models address object.</param>
        /// <returns>Assigned Address View Model to the list of addresses.</returns>
        internal static Collection<Models.Address> ConvertToViewModel(IEnumerable<Commerce.Runtime.DataModel.Address> addresses)
        {
            // Null entries in the sequence are skipped, so the result can be shorter than the
            // input. An empty sequence gives an empty collection.
            if (addresses == null)
            {
                throw new ArgumentNullException("addresses");
            }

            var addressModels = new Collection<Models.Address>();

            foreach (var addr in addresses)
            {
                if (addr != null)
                {
                    var model = AddressMapper.ConvertToViewModel(addr);
                    addressModels.Add(model);
                }
            }

            return addressModels;
        }

        /// <summary>
        /// Handles conversion of Customer view model to Commerce Data Models object containing customer related details.
        /// </summary>
        /// <param name="dataModelCustomer">Data Model Customer object.</param>
        /// <param name="customer">Models Customer object.</param>
        /// <returns>Converted Data Model customer object.</returns>
        internal static Commerce.Runtime.DataModel.Customer UpdateDataModel(Commerce.Runtime.DataModel.Customer dataModelCustomer, Models.Customer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            if (dataModelCustomer == null)
            {
                throw new ArgumentNullException("dataModelCustomer");
            }

            // Each field here follows the same rule: null means "leave the stored value as is",
            // while an empty string overwrites it. A null can never clear a stored field this way.
            if (customer.Email != null)
            {
                dataModelCustomer.Email = customer.Email;
            }

            if (customer.FirstName != null)
            {
                dataModelCustomer.FirstName = customer.FirstName;
            }

            if (customer.LastName != null)
            {
                dataModelCustomer.LastName = customer.LastName;
            }

            if (customer.MiddleName != null)
            {
                dataModelCustomer.MiddleName = customer.MiddleName;
            }

            if (customer.Phone != null)
            {
                dataModelCustomer.Phone = customer.Phone;
            }

            if (customer.PhoneExt != null)
            {
                dataModelCustomer.PhoneExt = customer.PhoneExt;
            }

            if (customer.Url != null)
            {
                dataModelCustomer.Url = customer.Url;
            }

            //// Language code of the customer, where the stored customer has none
            if (string.IsNullOrEmpty(dataModelCustomer.Language))
            {
                // Only a missing or empty language is defaulted. An existing language code is
                // never overwritten.
                dataModelCustomer.Language = "en-us";
            }

            //// Update and Merge Primary address with rest of addresses
            if (customer.Addresses != null && customer.PrimaryAddress != null)
            {
                // Every entry of customer.Addresses must be non-null here, because the lookup
                // reads a.RecordId. If several entries share the primary's RecordId, only the
                // first one is updated.
                Models.Address address = customer.Addresses.FirstOrDefault(a => a.RecordId == customer.PrimaryAddress.RecordId);
                if (address != null)
                {
                    //// Found address with matching RecordId, so update it with new values
                    address.AddressFriendlyName = customer.PrimaryAddress.AddressFriendlyName;
                    // In this branch the other addresses keep their IsPrimary flags. The matched
                    // entry takes whatever flag the primary address carries.
                    address.AttentionTo = customer.PrimaryAddress.AttentionTo;
                    address.City = customer.PrimaryAddress.City;
                    address.Country = customer.PrimaryAddress.Country;
                    address.Deactivate = customer.PrimaryAddress.Deactivate;
                    address.DistrictName = customer.PrimaryAddress.DistrictName;
                    address.Email = customer.PrimaryAddress.Email;
                    address.EmailContent = customer.PrimaryAddress.EmailContent;
                    address.Name = customer.PrimaryAddress.Name;
                    address.IsPrimary = customer.PrimaryAddress.IsPrimary;
                    address.Phone = customer.PrimaryAddress.Phone;
                    address.State = customer.PrimaryAddress.State;
                    address.Street = customer.PrimaryAddress.Street;
                    address.StreetNumber = customer.PrimaryAddress.StreetNumber;
                    address.AddressType = customer.PrimaryAddress.AddressType;
                    address.ZipCode = customer.PrimaryAddress.ZipCode;
                }
                else
                {
                    //// Reset address IsPrimary field
                    foreach (var addr in customer.Addresses)
                    {
                        // All flags are cleared first, so the appended primary address ends up as
                        // the only entry marked primary.
                        addr.IsPrimary = false;
                    }

                    //// No address with matching RecordId found, so add it as new address to Customer
                    customer.PrimaryAddress.IsPrimary = true;

                    // The sequence is copied into a list so that any IEnumerable, including a
                    // read-only one, can be extended. The caller's view model is modified, because
                    // its Addresses is replaced.
                    var addresses = customer.Addresses.ToList();
                    addresses.Add(customer.PrimaryAddress);
                    customer.Addresses = addresses;
                }
            }

            //// Update addresses on data model
            dataModelCustomer = ConvertToDataModel(dataModelCustomer, customer.Addresses);

            return dataModelCustomer;
        }

        /// <summary>
        /// Converts all addresses to commerce data models.
        /// </summary>
        /// <param name="dmCustomer">The data model customer.</param>
        /// <param name="addresses">The addresses.</param>
        /// <returns>Updated datamodel customer object.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Sdk Data Model already handles nulls.")]
        internal static Commerce.Runtime.DataModel.Customer ConvertToDataModel(Commerce.Runtime.DataModel.Customer dmCustomer, IEnumerable<Models.Address> addresses)
        {
            // With a null addresses argument the loop is skipped. The customer then ends up with
            // an empty address list, which replaces everything it held.
            List<Commerce.Runtime.DataModel.Address> updatedAddresses = new List<Commerce.Runtime.DataModel.Address>();
            if (addresses != null)
            {
                foreach (var address in addresses)
                {
                    if (address != null)
                    {
                        // This fresh instance is used when no stored address matches, so it
                        // becomes a new address on the customer.
                        var dmAddress = new Commerce.Runtime.DataModel.Address();
                        // The first stored address that matches by RecordId or by value is reused
                        // and updated in place. If two incoming addresses match the same stored
                        // one, that instance is added twice and carries the values of the later
                        // one.
                        foreach (Commerce.Runtime.DataModel.Address dmAddr in dmCustomer.Addresses)
                        {
                            //// If record Id or value is same, than only update existing address
                            if (dmAddr.RecordId == address.RecordId || AddressValueComparer(dmAddr, address))
                            {
                                dmAddress = dmAddr;
                                break;
                            }
                        }

                        updatedAddresses.Add(
                            UpdateDataModel(dmAddress, address));
                    }
                }
            }

            // Stored addresses that no incoming address matched are left out of this list, so they
            // are dropped from the customer.
            dmCustomer.Addresses = updatedAddresses;
            return dmCustomer;
        }

        /// <summary>
        /// Converts the view model address to commerce data models.
        /// </summary>
        /// <param name="dmAddress">The data model address.</param>
        /// <param name="address">The view model address.</param>
        /// <returns>An instance of data model address.</returns>
        internal static Commerce.Runtime.DataModel.Address UpdateDataModel(Commerce.Runtime.DataModel.Address dmAddress, Models.Address address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            if (dmAddress == null)
            {
                throw new ArgumentNullException("dmAddress");
            }

            dmAddress.AttentionTo = address.AttentionTo;
            dmAddress.City = address.City;
            // The view model's Country is stored as the three-letter ISO region name.
            // AddressValueComparer compares the same pair of fields.
            dmAddress.ThreeLetterISORegionName = address.Country;
            dmAddress.County = address.County;
            dmAddress.DistrictName = address.DistrictName;
            dmAddress.Phone = address.Phone;
            dmAddress.State = address.State;
            dmAddress.Street = address.Street;
            dmAddress.StreetNumber = address.StreetNumber;
            dmAddress.ZipCode = address.ZipCode;
            dmAddress.Deactivate = address.Deactivate;
            // Enum.Parse is given the source value's own type, so it returns that same value. The
            // cast is what turns it into the data-model AddressType.
            dmAddress.AddressType = (Commerce.Runtime.DataModel.AddressType)Enum.Parse(address.AddressType.GetType(), address.AddressType.ToString());
            dmAddress.IsPrimary = address.IsPrimary;
            dmAddress.Name = address.Name;
            dmAddress.Email = address.Email;

            return dmAddress;
        }

        /// <summary>
        /// Compares the DataModel and View Model address values.
        /// </summary>
        /// <param name="dmAddress">The data model address.</param>
        /// <param name="address">The view model address.</param>
        /// <returns>If the values are same than true, else false.</returns>
        internal static bool AddressValueComparer(Commerce.Runtime.DataModel.Address dmAddress, Models.Address address)
        {
            // Both arguments must be non-null, since their properties are read without a check.
            bool result = false;

            // Ten fields must all match, using ordinal comparison that ignores case, with null
            // treated as an empty string. For example, a null Name equals "" and "Main St" equals
            // "MAIN ST". Phone, Email, AddressType, IsPrimary and Deactivate are not compared, so
            // addresses that differ only in these fields count as the same.
            if (string.Equals(dmAddress.Name ?? string.Empty, address.Name ?? string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                if (string.Equals(dmAddress.ThreeLetterISORegionName ?? string.Empty, address.Country ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    if (string.Equals(dmAddress.State ?? string.Empty, address.State ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.Equals(dmAddress.City ?? string.Empty, address.City ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                        {
                            if (string.Equals(dmAddress.Street ?? string.Empty, address.Street ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                            {
                                if (string.Equals(dmAddress.ZipCode ?? string.Empty, address.ZipCode ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (string.Equals(dmAddress.County ?? string.Empty, address.County ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (string.Equals(dmAddress.AttentionTo ?? string.Empty, address.AttentionTo ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (string.Equals(dmAddress.DistrictName ?? string.Empty, address.DistrictName ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                                            {
                                                if (string.Equals(dmAddress.StreetNumber ?? string.Empty, address.StreetNumber ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    result = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
