// Stand-in for the Commerce Runtime: the sales order entities of its data model.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The status of a sales order.
    /// </summary>
    public enum SalesStatus
    {
        /// <summary>
        /// Not known yet.
        /// </summary>
        Unknown,

        /// <summary>
        /// Created.
        /// </summary>
        Created,

        /// <summary>
        /// Delivered.
        /// </summary>
        Delivered,

        /// <summary>
        /// Invoiced.
        /// </summary>
        Invoiced,

        /// <summary>
        /// Canceled.
        /// </summary>
        Canceled
    }

    /// <summary>
    /// A sales order.
    /// </summary>
    public class SalesOrder
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the sales id.
        /// </summary>
        public string SalesId { get; set; }

        /// <summary>
        /// Gets or sets the channel id.
        /// </summary>
        public long ChannelId { get; set; }

        /// <summary>
        /// Gets or sets the channel reference id.
        /// </summary>
        public string ChannelReferenceId { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public SalesStatus Status { get; set; }

        /// <summary>
        /// Gets or sets when the order was placed.
        /// </summary>
        public DateTimeOffset OrderPlacedDate { get; set; }

        /// <summary>
        /// Gets or sets the requested delivery date.
        /// </summary>
        public DateTimeOffset? RequestedDeliveryDate { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode.
        /// </summary>
        public string DeliveryMode { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card id.
        /// </summary>
        public string LoyaltyCardId { get; set; }

        /// <summary>
        /// Gets or sets the subtotal.
        /// </summary>
        public decimal SubtotalAmount { get; set; }

        /// <summary>
        /// Gets or sets the tax amount.
        /// </summary>
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// Gets or sets the charge amount.
        /// </summary>
        public decimal ChargeAmount { get; set; }

        /// <summary>
        /// Gets or sets the line discount.
        /// </summary>
        public decimal LineDiscount { get; set; }

        /// <summary>
        /// Gets or sets the total discount.
        /// </summary>
        public decimal TotalDiscount { get; set; }

        /// <summary>
        /// Gets or sets the periodic discount.
        /// </summary>
        public decimal PeriodicDiscountAmount { get; set; }

        /// <summary>
        /// Gets or sets the total amount.
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Gets or sets the discount codes.
        /// </summary>
        public IList<string> DiscountCodes { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the sales lines.
        /// </summary>
        public IList<SalesLine> SalesLines { get; set; } = new List<SalesLine>();
    }

    /// <summary>
    /// A line of a sales order.
    /// </summary>
    public class SalesLine
    {
        /// <summary>
        /// Gets or sets the product or variant id.
        /// </summary>
        public long ListingId { get; set; }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the variant.
        /// </summary>
        public ProductVariant Variant { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Gets or sets the unit price.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Gets or sets the net amount.
        /// </summary>
        public decimal NetAmount { get; set; }

        /// <summary>
        /// Gets or sets the discount lines.
        /// </summary>
        public IList<DiscountLine> DiscountLines { get; set; } = new List<DiscountLine>();

        /// <summary>
        /// Gets or sets the delivery mode.
        /// </summary>
        public string DeliveryMode { get; set; }

        /// <summary>
        /// Gets or sets the electronic delivery email.
        /// </summary>
        public string ElectronicDeliveryEmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        public Address ShippingAddress { get; set; }
    }
}
