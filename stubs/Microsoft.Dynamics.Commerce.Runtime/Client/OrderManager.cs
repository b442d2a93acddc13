// Stand-in for the Commerce Runtime: the order manager, which keeps carts and prices them from the runtime's channel data.
namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Keeps carts by id. Every write stamps the cart's ModifiedDateTime and recalculates what its CalculationModes ask.
    /// </summary>
    public class OrderManager
    {
        private readonly ChannelStore store;

        private OrderManager(CommerceRuntime runtime)
        {
            this.store = runtime.Store;
        }

        /// <summary>
        /// Creates an order manager.
        /// </summary>
        /// <param name="runtime">The runtime.</param>
        /// <returns>The manager.</returns>
        public static OrderManager Create(CommerceRuntime runtime)
        {
            return new OrderManager(runtime);
        }

        /// <summary>
        /// Gets a cart.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="calculationModes">The calculation modes (a read recalculates nothing).</param>
        /// <returns>A copy of the cart, or null.</returns>
        public Cart GetCart(string cartId, CalculationModes calculationModes)
        {
            return this.GetCart(cartId, null, calculationModes);
        }

        /// <summary>
        /// Gets a cart.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="calculationModes">The calculation modes (a read recalculates nothing).</param>
        /// <returns>A copy of the cart, or null.</returns>
        public Cart GetCart(string cartId, string customerId, CalculationModes calculationModes)
        {
            Cart cart = this.Find(cartId);
            return cart == null ? null : cart.Clone();
        }

        /// <summary>
        /// Gets the customer's newest shopping cart.
        /// </summary>
        /// <param name="customerId">The customer id.</param>
        /// <param name="calculationModes">The calculation modes (a read recalculates nothing).</param>
        /// <returns>A copy of the cart, or null.</returns>
        public Cart GetActiveCart(string customerId, CalculationModes calculationModes)
        {
            Cart cart = this.store.Carts.Values
                .Where(c => c.CustomerId == customerId && c.CartType == CartType.Shopping)
                .OrderByDescending(c => c.ModifiedDateTime)
                .FirstOrDefault();
            return cart == null ? null : cart.Clone();
        }

        /// <summary>
        /// Creates a cart, or updates the stored cart with the fields that the given cart sets; lines are left as they are.
        /// </summary>
        /// <param name="cart">The cart.</param>
        /// <param name="calculationModes">The calculation modes.</param>
        /// <returns>A copy of the stored cart.</returns>
        public Cart CreateOrUpdateCart(Cart cart, CalculationModes calculationModes = CalculationModes.All)
        {
            Cart stored = this.Find(cart.Id);
            if (stored == null)
            {
                stored = new Cart { Id = cart.Id, CartType = CartType.Shopping, DiscountCodes = new List<string>(), AffiliationLines = new List<AffiliationLoyaltyTier>() };
                this.store.Carts[cart.Id] = stored;
            }

            stored.CustomerId = cart.CustomerId ?? stored.CustomerId;
            stored.CartType = cart.CartType == CartType.None ? stored.CartType : cart.CartType;
            stored.Name = cart.Name ?? stored.Name;
            stored.LoyaltyCardId = cart.LoyaltyCardId ?? stored.LoyaltyCardId;
            stored.DeliveryMode = cart.DeliveryMode ?? stored.DeliveryMode;
            stored.ShippingAddress = cart.ShippingAddress ?? stored.ShippingAddress;
            stored.DiscountCodes = cart.DiscountCodes == null ? stored.DiscountCodes : cart.DiscountCodes.ToList();
            stored.AffiliationLines = cart.AffiliationLines == null ? stored.AffiliationLines : cart.AffiliationLines.ToList();
            return this.Save(stored, calculationModes);
        }

        /// <summary>
        /// Adds copies of lines to a cart, under new line ids.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="cartLines">The lines.</param>
        /// <param name="calculationModes">The calculation modes.</param>
        /// <returns>A copy of the cart, or null when there is no such cart.</returns>
        public Cart AddCartLines(string cartId, string customerId, IEnumerable<CartLine> cartLines, CalculationModes calculationModes = CalculationModes.All)
        {
            Cart cart = this.Find(cartId);
            if (cart == null)
            {
                return null;
            }

            foreach (CartLine line in cartLines)
            {
                CartLine copy = line.Clone();
                copy.LineId = Guid.NewGuid().ToString("N");
                cart.CartLines.Add(copy);
            }

            return this.Save(cart, calculationModes);
        }

        /// <summary>
        /// Replaces the cart's lines that have the ids of the given lines.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="cartLines">The lines.</param>
        /// <param name="calculationModes">The calculation modes.</param>
        /// <returns>A copy of the cart, or null when there is no such cart.</returns>
        public Cart UpdateCartLines(string cartId, string customerId, IEnumerable<CartLine> cartLines, CalculationModes calculationModes)
        {
            Cart cart = this.Find(cartId);
            if (cart == null)
            {
                return null;
            }

            foreach (CartLine line in cartLines)
            {
                int index = cart.CartLines.ToList().FindIndex(l => l.LineId == line.LineId);
                if (index >= 0)
                {
                    cart.CartLines[index] = line.Clone();
                }
            }

            return this.Save(cart, calculationModes);
        }

        /// <summary>
        /// Deletes lines from a cart.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="lineIds">The line ids.</param>
        /// <param name="calculationModes">The calculation modes.</param>
        /// <returns>A copy of the cart, or null when there is no such cart.</returns>
        public Cart DeleteCartLines(string cartId, string customerId, IEnumerable<string> lineIds, CalculationModes calculationModes)
        {
            Cart cart = this.Find(cartId);
            if (cart == null)
            {
                return null;
            }

            cart.CartLines = cart.CartLines.Where(l => !lineIds.Contains(l.LineId)).ToList();
            return this.Save(cart, calculationModes);
        }

        /// <summary>
        /// Deletes carts.
        /// </summary>
        /// <param name="customerId">The customer id.</param>
        /// <param name="cartIds">The cart ids.</param>
        /// <exception cref="DataValidationException">A cart is not found.</exception>
        public void DeleteCarts(string customerId, IEnumerable<string> cartIds)
        {
            foreach (string cartId in cartIds)
            {
                if (!this.store.Carts.Remove(cartId ?? string.Empty))
                {
                    throw new DataValidationException(DataValidationErrors.CartNotFound, "Cart {0} was not found.", cartId);
                }
            }
        }

        /// <summary>
        /// Adds discount codes to a cart.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="discountCodes">The codes.</param>
        /// <returns>A copy of the cart, or null when there is no such cart.</returns>
        public Cart AddDiscountCodesToCart(string cartId, Collection<string> discountCodes)
        {
            return this.AddDiscountCodesToCart(cartId, null, discountCodes);
        }

        /// <summary>
        /// Adds discount codes to a cart.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="discountCodes">The codes.</param>
        /// <returns>A copy of the cart, or null when there is no such cart.</returns>
        /// <exception cref="DataValidationException">The channel does not know a code.</exception>
        public Cart AddDiscountCodesToCart(string cartId, string customerId, Collection<string> discountCodes)
        {
            string unknown = discountCodes.FirstOrDefault(c => !this.store.DiscountCodes.ContainsKey(c));
            if (unknown != null)
            {
                throw new DataValidationException(DataValidationErrors.ObjectNotFound, "Discount code {0} is not valid.", unknown);
            }

            Cart cart = this.Find(cartId);
            if (cart == null)
            {
                return null;
            }

            cart.DiscountCodes = cart.DiscountCodes.Union(discountCodes, StringComparer.OrdinalIgnoreCase).ToList();
            return this.Save(cart, CalculationModes.All);
        }

        /// <summary>
        /// Removes discount codes from a cart.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="discountCodes">The codes.</param>
        /// <returns>A copy of the cart, or null when there is no such cart.</returns>
        public Cart RemoveDiscountCodesFromCart(string cartId, string customerId, Collection<string> discountCodes)
        {
            Cart cart = this.Find(cartId);
            if (cart == null)
            {
                return null;
            }

            cart.DiscountCodes = cart.DiscountCodes.Except(discountCodes, StringComparer.OrdinalIgnoreCase).ToList();
            return this.Save(cart, CalculationModes.All);
        }

        /// <summary>
        /// Gets a cart whose lines, and itself, carry the channel's promotions for the lines' products.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <returns>A copy of the cart, or null.</returns>
        public Cart GetPromotionsForCart(string cartId)
        {
            Cart cart = this.GetCart(cartId, CalculationModes.None);
            if (cart == null)
            {
                return null;
            }

            foreach (CartLine line in cart.CartLines)
            {
                Product product = ProductManager.FindProduct(this.store, line.ProductId);
                IList<string> promotions;
                foreach (long id in new[] { line.ProductId, product == null ? line.ProductId : product.RecordId }.Distinct())
                {
                    if (this.store.Promotions.TryGetValue(id, out promotions))
                    {
                        line.PromotionLines = line.PromotionLines.Union(promotions).ToList();
                    }
                }
            }

            cart.PromotionLines = cart.CartLines.SelectMany(l => l.PromotionLines).Distinct().ToList();
            return cart;
        }

        /// <summary>
        /// Gets the products of a cart's lines and, for a kit variant, the products of its components.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <returns>The products, each once.</returns>
        public ReadOnlyCollection<Product> GetProductsInCart(string cartId)
        {
            var ids = new List<long>();
            Cart cart = this.Find(cartId);
            foreach (CartLine line in cart == null ? new List<CartLine>() : cart.CartLines)
            {
                ids.Add(line.ProductId);
                Product product = ProductManager.FindProduct(this.store, line.ProductId);
                KitVariantContent content;
                if (product != null && product.IsKit && product.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap.TryGetValue(line.ProductId, out content))
                {
                    ids.AddRange(content.KitComponentKeyList.Select(k => k.DistinctProductId));
                }
            }

            return ids.Select(id => ProductManager.FindProduct(this.store, id)).Where(p => p != null).Distinct().ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the channel's delivery options.
        /// </summary>
        /// <returns>The delivery options.</returns>
        public ReadOnlyCollection<DeliveryOption> GetAllDeliveryOptions()
        {
            return this.store.DeliveryOptions.ToList().AsReadOnly();
        }

        private Cart Find(string cartId)
        {
            Cart cart;
            return this.store.Carts.TryGetValue(cartId ?? string.Empty, out cart) ? cart : null;
        }

        private Cart Save(Cart cart, CalculationModes calculationModes)
        {
            foreach (CartLine line in cart.CartLines)
            {
                ProductPrice price = ProductManager.FindPrice(this.store, line.ProductId);
                if (calculationModes.HasFlag(CalculationModes.Prices) && !line.IsGiftCardLine && price != null)
                {
                    line.Price = price.AdjustedPrice;
                }

                if (calculationModes.HasFlag(CalculationModes.Discounts))
                {
                    line.LineData.DiscountLines = cart.DiscountCodes
                        .Select(code => new DiscountLine { OfferName = code, EffectiveAmount = Math.Round(line.Price * line.Quantity * this.store.DiscountCodes[code] / 100m, 2) })
                        .ToList();
                    line.LineData.DiscountAmount = line.LineData.DiscountLines.Sum(d => d.EffectiveAmount);
                }

                if (calculationModes.HasFlag(CalculationModes.Totals))
                {
                    line.LineData.TotalAmount = (line.Price * line.Quantity) - line.LineData.DiscountAmount + line.LineData.TaxAmountExclusive;
                }
            }

            if (calculationModes.HasFlag(CalculationModes.Totals))
            {
                cart.SubtotalAmount = cart.CartLines.Sum(l => l.Price * l.Quantity);
                cart.DiscountAmount = cart.CartLines.Sum(l => l.LineData.DiscountAmount);
                cart.TotalAmount = cart.SubtotalAmount - cart.DiscountAmount + cart.TaxAmount + cart.ChargeAmount;
            }

            cart.ModifiedDateTime = DateTimeOffset.UtcNow;
            return cart.Clone();
        }
    }
}
