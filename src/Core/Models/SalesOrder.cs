namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a sales order.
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
        /// Gets or sets the confirmation id.
        /// </summary>
        public string ConfirmationId { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the payment status.
        /// </summary>
        public int PaymentStatus { get; set; }

        /// <summary>
        /// Gets or sets when the order was placed, in the channel's time zone.
        /// </summary>
        public string OrderPlacedDate { get; set; }

        /// <summary>
        /// Gets or sets the requested delivery date.
        /// </summary>
        public string RequestedDeliveryDate { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode id.
        /// </summary>
        public string DeliveryModeId { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode description.
        /// </summary>
        public string DeliveryModeDescription { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card id.
        /// </summary>
        public string LoyaltyCardId { get; set; }

        /// <summary>
        /// Gets or sets the subtotal formatted in the currency.
        /// </summary>
        public string SubtotalWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the discount amount formatted in the currency.
        /// </summary>
        public string DiscountAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the charge amount formatted in the currency.
        /// </summary>
        public string ChargeAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the tax amount formatted in the currency.
        /// </summary>
        public string TaxAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the total amount formatted in the currency.
        /// </summary>
        public string TotalAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets the discount codes.
        /// </summary>
        public Collection<string> DiscountCodes { get; } = new Collection<string>();

        /// <summary>
        /// Gets the items.
        /// </summary>
        public Collection<TransactionItem> Items { get; } = new Collection<TransactionItem>();
    }
}
