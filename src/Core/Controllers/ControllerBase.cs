namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    /// <summary>
    /// The base of the controllers: holds the storefront's configuration.
    /// </summary>
    public abstract class ControllerBase
    {
        /// <summary>
        /// Gets the storefront's configuration.
        /// </summary>
        protected IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Sets the storefront's configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public void SetConfiguration(IConfiguration configuration)
        {
            this.Configuration = configuration;
        }
    }
}
