namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents a product that a customer puts into a cart.
    /// </summary>
    public class Listing
    {
        /// <summary>
        /// Gets or sets the product or variant id.
        /// </summary>
        public long ListingId { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// Gets or sets the product details.
        /// </summary>
        public string ProductDetails { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the gift card amount.
        /// </summary>
        public decimal GiftCardAmount { get; set; }
    }
}
