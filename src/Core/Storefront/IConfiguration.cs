namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    /// <summary>
    /// The storefront's configuration, which the storefront hands in.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Gets the culture of the current user.
        /// </summary>
        /// <returns>The culture name.</returns>
        string GetCurrentCulture();
    }
}
