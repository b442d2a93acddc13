namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents an item of a cart or an order, or a component of a kit.
    /// </summary>
    public class TransactionItem
    {
        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the item type.
        /// </summary>
        public TransactionItemType ItemType { get; set; }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the variant inventory dimension id.
        /// </summary>
        public string VariantInventoryDimensionId { get; set; }

        /// <summary>
        /// Gets or sets the product number.
        /// </summary>
        public string ProductNumber { get; set; }

        /// <summary>
        /// Gets or sets the product name.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the product details.
        /// </summary>
        public string ProductDetails { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public string Size { get; set; }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        public string Style { get; set; }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        public string Configuration { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public ImageInfo Image { get; set; }

        /// <summary>
        /// Gets or sets the image data, as JSON.
        /// </summary>
        public string ImageData { get; set; }

        /// <summary>
        /// Gets or sets the product URL.
        /// </summary>
        public string ProductUrl { get; set; }

        /// <summary>
        /// Gets or sets the price formatted in the currency.
        /// </summary>
        public string PriceWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the discount amount.
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Gets or sets the discount amount formatted in the currency.
        /// </summary>
        public string DiscountAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the tax amount formatted in the currency.
        /// </summary>
        public string TaxAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the net amount formatted in the currency.
        /// </summary>
        public string NetAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the offer names.
        /// </summary>
        public string OfferNames { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode id.
        /// </summary>
        public string DeliveryModeId { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode description.
        /// </summary>
        public string DeliveryModeDescription { get; set; }

        /// <summary>
        /// Gets or sets the electronic delivery email.
        /// </summary>
        public string ElectronicDeliveryEmail { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets the promotion lines.
        /// </summary>
        public Collection<string> PromotionLines { get; } = new Collection<string>();

        /// <summary>
        /// Gets or sets the kit components.
        /// </summary>
        public Collection<TransactionItem> KitComponents { get; set; }
    }
}
