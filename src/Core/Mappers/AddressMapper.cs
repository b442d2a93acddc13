namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    /// <summary>
    /// Address mapper.
    /// </summary>
    public static class AddressMapper
    {
        /// <summary>
        /// Converts a data model address to the view model.
        /// </summary>
        /// <param name="address">The data model address.</param>
        /// <returns>The view model address, or null when there is no address.</returns>
        internal static Models.Address ConvertToViewModel(Commerce.Runtime.DataModel.Address address)
        {
            if (address == null)
            {
                return null;
            }

            return new Models.Address
            {
                RecordId = address.RecordId,
                Name = address.Name,
                AttentionTo = address.AttentionTo,
                Street = address.Street,
                StreetNumber = address.StreetNumber,
                City = address.City,
                County = address.County,
                DistrictName = address.DistrictName,
                State = address.State,
                ZipCode = address.ZipCode,
                Country = address.ThreeLetterISORegionName,
                Phone = address.Phone,
                Email = address.Email,
                Deactivate = address.Deactivate,
                IsPrimary = address.IsPrimary,
                AddressType = address.AddressType
            };
        }
    }
}
