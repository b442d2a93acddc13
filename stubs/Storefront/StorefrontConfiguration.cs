// Stand-in for the storefront's configuration.
namespace StorefrontStandIn
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>
    /// A configuration whose current culture is the one it was made with.
    /// </summary>
    public class StorefrontConfiguration : IConfiguration
    {
        private readonly string cultureName;

        /// <summary>
        /// Initializes a new instance of the <see cref="StorefrontConfiguration" /> class.
        /// </summary>
        /// <param name="cultureName">The culture name.</param>
        public StorefrontConfiguration(string cultureName)
        {
            this.cultureName = cultureName;
        }

        /// <summary>
        /// Gets the current culture.
        /// </summary>
        /// <returns>The culture name.</returns>
        public string GetCurrentCulture()
        {
            return this.cultureName;
        }
    }
}
