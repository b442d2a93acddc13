namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a state or province.
    /// </summary>
    public class StateProvinceInfo
    {
        /// <summary>
        /// Gets or sets the country region id.
        /// </summary>
        public string CountryRegionId { get; set; }

        /// <summary>
        /// Gets or sets the state id.
        /// </summary>
        public string StateId { get; set; }

        /// <summary>
        /// Gets or sets the state name.
        /// </summary>
        public string StateName { get; set; }
    }
}
