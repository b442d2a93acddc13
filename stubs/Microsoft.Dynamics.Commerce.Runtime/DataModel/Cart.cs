// Stand-in for the Commerce Runtime: the cart entities of its data model.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The type of a cart.
    /// </summary>
    public enum CartType
    {
        /// <summary>
        /// Not set.
        /// </summary>
        None,

        /// <summary>
        /// A shopping cart.
        /// </summary>
        Shopping,

        /// <summary>
        /// A checkout cart.
        /// </summary>
        Checkout
    }

    /// <summary>
    /// What a cart write recalculates.
    /// </summary>
    [Flags]
    public enum CalculationModes
    {
        /// <summary>
        /// Nothing is recalculated.
        /// </summary>
        None = 0,

        /// <summary>
        /// Line prices.
        /// </summary>
        Prices = 1,

        /// <summary>
        /// Discounts.
        /// </summary>
        Discounts = 2,

        /// <summary>
        /// Totals.
        /// </summary>
        Totals = 4,

        /// <summary>
        /// Everything.
        /// </summary>
        All = Prices | Discounts | Totals
    }

    /// <summary>
    /// The type of an affiliation.
    /// </summary>
    public enum RetailAffiliationType
    {
        /// <summary>
        /// A general affiliation.
        /// </summary>
        General,

        /// <summary>
        /// A loyalty tier.
        /// </summary>
        LoyaltyTier
    }

    /// <summary>
    /// A cart.
    /// </summary>
    public class Cart
    {
        /// <summary>
        /// Gets or sets the cart id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the customer account number.
        /// </summary>
        public string CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the cart type.
        /// </summary>
        public CartType CartType { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card id.
        /// </summary>
        public string LoyaltyCardId { get; set; }

        /// <summary>
        /// Gets or sets the delivery mode.
        /// </summary>
        public string DeliveryMode { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets or sets the subtotal.
        /// </summary>
        public decimal SubtotalAmount { get; set; }

        /// <summary>
        /// Gets or sets the discount amount.
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Gets or sets the charge amount.
        /// </summary>
        public decimal ChargeAmount { get; set; }

        /// <summary>
        /// Gets or sets the tax amount.
        /// </summary>
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// Gets or sets the total amount.
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Gets or sets the time of the last change.
        /// </summary>
        public DateTimeOffset? ModifiedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the discount codes; null leaves them as they are on an update.
        /// </summary>
        public IList<string> DiscountCodes { get; set; }

        /// <summary>
        /// Gets or sets the affiliation lines; null leaves them as they are on an update.
        /// </summary>
        public IList<AffiliationLoyaltyTier> AffiliationLines { get; set; }

        /// <summary>
        /// Gets or sets the promotion lines.
        /// </summary>
        public IList<string> PromotionLines { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the cart lines.
        /// </summary>
        public IList<CartLine> CartLines { get; set; } = new List<CartLine>();

        /// <summary>
        /// Copies the cart, its lines and its lists.
        /// </summary>
        /// <returns>The copy.</returns>
        internal Cart Clone()
        {
            Cart copy = (Cart)this.MemberwiseClone();
            copy.DiscountCodes = this.DiscountCodes == null ? null : this.DiscountCodes.ToList();
            copy.AffiliationLines = this.AffiliationLines == null ? null : this.AffiliationLines.ToList();
            copy.PromotionLines = this.PromotionLines.ToList();
            copy.CartLines = this.CartLines.Select(l => l.Clone()).ToList();
            return copy;
        }
    }

    /// <summary>
    /// A cart line: its values live in its <see cref="LineData" />.
    /// </summary>
    public class CartLine
    {
        /// <summary>
        /// Gets or sets the line id.
        /// </summary>
        public string LineId { get; set; }

        /// <summary>
        /// Gets or sets the line data.
        /// </summary>
        public CartLineData LineData { get; set; } = new CartLineData();

        /// <summary>
        /// Gets or sets the promotion lines.
        /// </summary>
        public IList<string> PromotionLines { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        public long ProductId
        {
            get
            {
                return this.LineData.ProductId;
            }

            set
            {
                this.LineData.ProductId = value;
            }
        }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return this.LineData.Quantity;
            }

            set
            {
                this.LineData.Quantity = value;
            }
        }

        /// <summary>
        /// Gets or sets the unit price.
        /// </summary>
        public decimal Price
        {
            get
            {
                return this.LineData.Price;
            }

            set
            {
                this.LineData.Price = value;
            }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Comment
        {
            get
            {
                return this.LineData.Comment;
            }

            set
            {
                this.LineData.Comment = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the line is a gift card.
        /// </summary>
        public bool IsGiftCardLine
        {
            get
            {
                return this.LineData.IsGiftCardLine;
            }

            set
            {
                this.LineData.IsGiftCardLine = value;
            }
        }

        /// <summary>
        /// Copies the line.
        /// </summary>
        /// <returns>The copy.</returns>
        internal CartLine Clone()
        {
            CartLine copy = (CartLine)this.MemberwiseClone();
            copy.LineData = this.LineData.Clone();
            copy.PromotionLines = this.PromotionLines.ToList();
            return copy;
        }
    }

    /// <summary>
    /// The values of a cart line.
    /// </summary>
    public class CartLineData
    {
        private Dictionary<string, object> extensionProperties = new Dictionary<string, object>();

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the inventory dimension id.
        /// </summary>
        public string InventoryDimensionId { get; set; }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Gets or sets the unit price.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the line is a gift card.
        /// </summary>
        public bool IsGiftCardLine { get; set; }

        /// <summary>
        /// Gets or sets the discount amount.
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Gets or sets the tax amount.
        /// </summary>
        public decimal TaxAmount { get; set; }

        /// <summary>
        /// Gets or sets the exclusive tax amount.
        /// </summary>
        public decimal TaxAmountExclusive { get; set; }

        /// <summary>
        /// Gets or sets the line total.
        /// </summary>
        public decimal TotalAmount { get; set; }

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
        public string ElectronicDeliveryEmail { get; set; }

        /// <summary>
        /// Gets or sets the shipping address.
        /// </summary>
        public Address ShippingAddress { get; set; }

        /// <summary>
        /// Gets or sets an extension property; a missing one reads as null.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <returns>The value.</returns>
        public object this[string name]
        {
            get
            {
                object value;
                return this.extensionProperties.TryGetValue(name, out value) ? value : null;
            }

            set
            {
                this.extensionProperties[name] = value;
            }
        }

        /// <summary>
        /// Copies the line data.
        /// </summary>
        /// <returns>The copy.</returns>
        internal CartLineData Clone()
        {
            CartLineData copy = (CartLineData)this.MemberwiseClone();
            copy.extensionProperties = new Dictionary<string, object>(this.extensionProperties);
            copy.DiscountLines = this.DiscountLines.ToList();
            return copy;
        }
    }

    /// <summary>
    /// A discount on a line.
    /// </summary>
    public class DiscountLine
    {
        /// <summary>
        /// Gets or sets the offer name.
        /// </summary>
        public string OfferName { get; set; }

        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        public decimal EffectiveAmount { get; set; }
    }

    /// <summary>
    /// A loyalty tier affiliation of a cart.
    /// </summary>
    public class AffiliationLoyaltyTier
    {
        /// <summary>
        /// Gets or sets the affiliation id.
        /// </summary>
        public long AffiliationId { get; set; }

        /// <summary>
        /// Gets or sets the affiliation type.
        /// </summary>
        public RetailAffiliationType AffiliationType { get; set; }
    }
}
