// Stand-in for the Commerce Runtime: the channel, delivery and tender entities of its data model.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System.Collections.Generic;

    /// <summary>
    /// The operations a tender type pays with.
    /// </summary>
    public enum RetailOperation
    {
        /// <summary>
        /// Pay by payment card.
        /// </summary>
        PayCard = 1,

        /// <summary>
        /// Pay by gift card.
        /// </summary>
        PayGiftCertificate,

        /// <summary>
        /// Pay by loyalty card.
        /// </summary>
        PayLoyalty
    }

    /// <summary>
    /// How a line or a cart is to be delivered.
    /// </summary>
    public enum DeliveryPreferenceType
    {
        /// <summary>
        /// Not set.
        /// </summary>
        None,

        /// <summary>
        /// Shipped to an address.
        /// </summary>
        ShipToAddress,

        /// <summary>
        /// Picked up from a store.
        /// </summary>
        PickupFromStore,

        /// <summary>
        /// Delivered electronically.
        /// </summary>
        ElectronicDelivery
    }

    /// <summary>
    /// The configuration of the channel.
    /// </summary>
    public class ChannelConfiguration
    {
        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the inventory location.
        /// </summary>
        public string InventLocation { get; set; }

        /// <summary>
        /// Gets or sets the currency.
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Gets or sets the company currency.
        /// </summary>
        public string CompanyCurrency { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether prices include sales tax.
        /// </summary>
        public bool PriceIncludesSalesTax { get; set; }

        /// <summary>
        /// Gets or sets the country or region.
        /// </summary>
        public string CountryRegionId { get; set; }

        /// <summary>
        /// Gets or sets the default language (a culture name).
        /// </summary>
        public string DefaultLanguageId { get; set; }

        /// <summary>
        /// Gets or sets the pickup delivery mode.
        /// </summary>
        public string PickupDeliveryModeCode { get; set; }

        /// <summary>
        /// Gets or sets the email delivery mode.
        /// </summary>
        public string EmailDeliveryModeCode { get; set; }

        /// <summary>
        /// Gets or sets the Bing Maps key.
        /// </summary>
        public string BingMapsApiKey { get; set; }

        /// <summary>
        /// Gets or sets the time zone id.
        /// </summary>
        public string TimeZoneInfoId { get; set; }

        /// <summary>
        /// Gets or sets the item id of the gift card product.
        /// </summary>
        public string GiftCardItemId { get; set; }
    }

    /// <summary>
    /// A tender type of the channel.
    /// </summary>
    public class TenderType
    {
        /// <summary>
        /// Gets or sets the tender type id.
        /// </summary>
        public string TenderTypeId { get; set; }

        /// <summary>
        /// Gets or sets the operation id (a <see cref="RetailOperation" />).
        /// </summary>
        public int OperationId { get; set; }
    }

    /// <summary>
    /// A delivery option.
    /// </summary>
    public class DeliveryOption
    {
        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// The delivery options of a sales line.
    /// </summary>
    public class SalesLineDeliveryOption
    {
        /// <summary>
        /// Gets or sets the sales line id.
        /// </summary>
        public string SalesLineId { get; set; }

        /// <summary>
        /// Gets or sets the delivery options.
        /// </summary>
        public IList<DeliveryOption> DeliveryOptions { get; set; } = new List<DeliveryOption>();
    }

    /// <summary>
    /// The delivery preferences of a line.
    /// </summary>
    public class LineDeliveryPreference
    {
        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the preference types.
        /// </summary>
        public IList<DeliveryPreferenceType> DeliveryPreferenceTypes { get; set; } = new List<DeliveryPreferenceType>();
    }

    /// <summary>
    /// The delivery preferences of a cart.
    /// </summary>
    public class CartDeliveryPreferences
    {
        /// <summary>
        /// Gets or sets the header preference types.
        /// </summary>
        public IList<DeliveryPreferenceType> HeaderDeliveryPreferenceTypes { get; set; } = new List<DeliveryPreferenceType>();

        /// <summary>
        /// Gets or sets the line preferences.
        /// </summary>
        public IList<LineDeliveryPreference> LineDeliveryPreferences { get; set; } = new List<LineDeliveryPreference>();
    }

    /// <summary>
    /// A state or province.
    /// </summary>
    public class StateProvinceInfo
    {
        /// <summary>
        /// Gets or sets the country or region.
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
