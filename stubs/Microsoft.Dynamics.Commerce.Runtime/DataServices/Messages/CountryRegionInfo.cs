// Stand-in for the Commerce Runtime: a country or region, as its data services give it.
namespace Microsoft.Dynamics.Commerce.Runtime.DataServices.Messages
{
    /// <summary>
    /// A country or region.
    /// </summary>
    public class CountryRegionInfo
    {
        /// <summary>
        /// Gets or sets the country or region id.
        /// </summary>
        public string CountryRegionId { get; set; }

        /// <summary>
        /// Gets or sets the short name.
        /// </summary>
        public string ShortName { get; set; }
    }
}
