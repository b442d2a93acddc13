namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    using System;
    using System.Collections.ObjectModel;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Represents a shopping cart.
    /// </summary>
    public class ShoppingCart
    {
        /// <summary>
        /// Gets or sets the cart id.
        /// </summary>
        public string CartId { get; set; }

        /// <summary>
        /// Gets or sets the cart type.
        /// </summary>
        public CartType CartType { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the last modified date.
        /// </summary>
        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the total amount.
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Gets or sets the total amount formatted in the currency.
        /// </summary>
        public string TotalAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the discount amount.
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Gets or sets the discount amount formatted in the currency.
        /// </summary>
        public string DiscountAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the charge amount formatted in the currency.
        /// </summary>
        public string ChargeAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the subtotal formatted in the currency.
        /// </summary>
        public string SubtotalWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the tax amount formatted in the currency.
        /// </summary>
        public string TaxAmountWithCurrency { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode id.
        /// </summary>
        public string DeliveryModeId { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card id.
        /// </summary>
        public string LoyaltyCardId { get; set; }

        /// <summary>
        /// Gets the discount codes.
        /// </summary>
        public Collection<string> DiscountCodes { get; } = new Collection<string>();

        /// <summary>
        /// Gets the promotion lines.
        /// </summary>
        public Collection<string> PromotionLines { get; } = new Collection<string>();

        /// <summary>
        /// Gets the items.
        /// </summary>
        public Collection<TransactionItem> Items { get; } = new Collection<TransactionItem>();
    }
}
