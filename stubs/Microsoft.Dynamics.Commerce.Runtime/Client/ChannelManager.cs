// Stand-in for the Commerce Runtime: the channel manager, over the runtime's channel data.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Reads the channel's configuration, tender types and categories.
    /// </summary>
    public class ChannelManager
    {
        private readonly ChannelStore store;

        private ChannelManager(CommerceRuntime runtime)
        {
            this.store = runtime.Store;
        }

        /// <summary>
        /// Creates a channel manager.
        /// </summary>
        /// <param name="runtime">The runtime.</param>
        /// <returns>The manager.</returns>
        public static ChannelManager Create(CommerceRuntime runtime)
        {
            return new ChannelManager(runtime);
        }

        /// <summary>
        /// Gets the current channel id.
        /// </summary>
        /// <returns>The channel id.</returns>
        public long GetCurrentChannelId()
        {
            return this.store.ChannelId;
        }

        /// <summary>
        /// Gets the channel configuration.
        /// </summary>
        /// <returns>The configuration.</returns>
        public ChannelConfiguration GetChannelConfiguration()
        {
            return this.store.Configuration;
        }

        /// <summary>
        /// Gets the channel's tender types.
        /// </summary>
        /// <param name="settings">The query settings.</param>
        /// <returns>The tender types.</returns>
        public PagedResult<TenderType> GetChannelTenderTypes(QueryResultSettings settings)
        {
            // The settings are ignored in this stub, so every tender type comes back in one page,
            // unlike the Commerce Runtime, which pages results by them.
            return new PagedResult<TenderType>(this.store.TenderTypes);
        }

        /// <summary>
        /// Gets the channel's categories.
        /// </summary>
        /// <param name="settings">The query settings.</param>
        /// <returns>The categories.</returns>
        public PagedResult<Category> GetChannelCategoryHierarchy(QueryResultSettings settings)
        {
            return new PagedResult<Category>(this.store.Categories);
        }
    }
}
