namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System.Globalization;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;

    /// <summary>
    /// Gives the commerce runtime and the channel's settings.
    /// </summary>
    public static class CrtUtilities
    {
        /// <summary>
        /// The one commerce runtime of the process.
        /// </summary>
        private static readonly CommerceRuntime commerceRuntime = new CommerceRuntime();

        /// <summary>
        /// Gets the commerce runtime; every call gives the same one.
        /// </summary>
        /// <returns>The commerce runtime.</returns>
        public static CommerceRuntime GetCommerceRuntime()
        {
            return commerceRuntime;
        }

        /// <summary>
        /// Gets the default culture of the channel.
        /// </summary>
        /// <returns>The culture of the channel's default language.</returns>
        public static CultureInfo GetChannelDefaultCulture()
        {
            ChannelManager channelManager = ChannelManager.Create(GetCommerceRuntime());
            return new CultureInfo(channelManager.GetChannelConfiguration().DefaultLanguageId);
        }
    }
}
