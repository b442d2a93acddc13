namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Commerce.Runtime.DataServices.Messages;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// This class handles all stuff related to channel mapping.
    /// </summary>
    public class ChannelMapper
    {
        /// <summary>
        /// The configuration store value
        /// </summary>
        private Storefront.IConfiguration configurationValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelMapper"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public ChannelMapper(Storefront.IConfiguration configuration)
        {
            // Only the instance ConvertToViewModel reads this, to obtain the current culture for
            // the currency template.
            this.configurationValue = configuration;
        }

        /// <summary>
        /// Handles conversion of Commerce runtime model of ChannelConfiguration to Channel Configuration view model.
        /// </summary>
        /// <param name="dmChannelConfiguration">Commerce runtime representation of Channel Configuration.</param>
        /// <returns>Converted view model of ChannelConfiguration.</returns>
        internal Models.ChannelConfiguration ConvertToViewModel(Commerce.Runtime.DataModel.ChannelConfiguration dmChannelConfiguration)
        {
            // A null channel configuration maps to null rather than throwing, so callers must
            // handle a null result.
            if (dmChannelConfiguration == null)
            {
                return null;
            }

            // The currency template follows the configuration's current culture, not the channel's
            // DefaultLanguageId or Currency, so it can differ from the channel's own settings.
            var culture = this.configurationValue.GetCurrentCulture();

            Models.ChannelConfiguration channelConfiguration = new Models.ChannelConfiguration()
            {
                RecordId = dmChannelConfiguration.RecordId,
                InventLocation = dmChannelConfiguration.InventLocation,
                Currency = dmChannelConfiguration.Currency,
                CompanyCurrency = dmChannelConfiguration.CompanyCurrency,
                PriceIncludesSalesTax = dmChannelConfiguration.PriceIncludesSalesTax,
                CountryRegionId = dmChannelConfiguration.CountryRegionId,
                DefaultLanguageId = dmChannelConfiguration.DefaultLanguageId,
                PickupDeliveryModeCode = dmChannelConfiguration.PickupDeliveryModeCode,
                BingMapsApiKey = dmChannelConfiguration.BingMapsApiKey,
                TimeZoneInfoId = dmChannelConfiguration.TimeZoneInfoId,
                EmailDeliveryModeCode = dmChannelConfiguration.EmailDeliveryModeCode,
                GiftCardItemId = dmChannelConfiguration.GiftCardItemId,
                CurrencyStringTemplate = Utilities.GetChannelCurrencyStringTemplate(culture)
            };

            return channelConfiguration;
        }

        /// <summary>
        /// Converts the country region instance to.
        /// </summary>
        /// <param name="countryRegionInfo">The country region information.</param>
        /// <returns>Converted view model of CountryInfo.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This class is OK.")]
        internal static CountryInfo ConvertToViewModel(CountryRegionInfo countryRegionInfo)
        {
            // The argument must be non-null; a null instance throws NullReferenceException on the
            // first property read.
            CountryInfo countryInfoModel = new CountryInfo()
            {
                CountryCode = countryRegionInfo.CountryRegionId,
                CountryName = countryRegionInfo.ShortName,
            };

            return countryInfoModel;
        }

        /// <summary>
        /// Converts the country region instance to.
        /// </summary>
        /// <param name="countryRegionInfoCollection">The country region information collection.</param>
        /// <returns>Converted view model of CountryInfo.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This class is OK.")]
        internal static Collection<CountryInfo> ConvertToViewModel(ReadOnlyCollection<CountryRegionInfo> countryRegionInfoCollection)
        {
            // An empty input yields an empty collection, and output order matches input order; a
            // null collection throws.
            Collection<CountryInfo> countryInfoCollection = new Collection<CountryInfo>();

            foreach (var item in countryRegionInfoCollection)
            {
                // The static type of item is CountryRegionInfo, so this binds to the single-item
                // overload rather than recursing into this one.
                var model = ConvertToViewModel(item);

                countryInfoCollection.Add(model);
            }

            return countryInfoCollection;
        }

        /// <summary>
        /// Converts data model representation of state province info to view model state provinceinfo.
        /// </summary>
        /// <param name="dmStateProvinceInfoCollection">Collection of state province info data 
        /// model representation.</param>
        /// <returns>Collection of state province info view model.</returns>
        internal static Collection<Models.StateProvinceInfo> ConvertToViewModel(IEnumerable<Commerce.Runtime.DataModel.StateProvinceInfo> dmStateProvinceInfoCollection)
        {
            // Count() sizes the backing list up front, e.g. 50 states give capacity 50 with no
            // regrowth, but it enumerates the source once before the loop enumerates it again, so
            // a lazy sequence is evaluated twice.
            Collection<Models.StateProvinceInfo> stateProvinceCollection = new Collection<Models.StateProvinceInfo>(new List<Models.StateProvinceInfo>(dmStateProvinceInfoCollection.Count()));

            foreach (var item in dmStateProvinceInfoCollection)
            {
                // The element type selects the single-item overload, not this collection overload.
                var model = ConvertToViewModel(item);

                stateProvinceCollection.Add(model);
            }

            return stateProvinceCollection;
        }

        /// <summary>
        /// Converts data model representation of state province info to view model state provinceinfo.
        /// </summary>
        /// <param name="dmStateProvinceInfo">State province info data model representation.</param>
        /// <returns>Converted view model of state province info.</returns>
        internal static Models.StateProvinceInfo ConvertToViewModel(Commerce.Runtime.DataModel.StateProvinceInfo dmStateProvinceInfo)
        {
            // A null element throws NullReferenceException here and aborts the whole collection
            // conversion.
            Models.StateProvinceInfo stateProvinceInfo = new Models.StateProvinceInfo()
            {
                CountryRegionId = dmStateProvinceInfo.CountryRegionId,
                StateId = dmStateProvinceInfo.StateId,
                StateName = dmStateProvinceInfo.StateName
            };

            return stateProvinceInfo;
        }
    }
}
