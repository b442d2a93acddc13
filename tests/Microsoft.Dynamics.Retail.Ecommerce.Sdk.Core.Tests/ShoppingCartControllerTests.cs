/*
 * Checks the shopping cart calls of the controller: adding, updating, removing and moving lines,
 * reading carts at each data level, the customer's active cart and its expiry, claiming anonymous
 * carts, promotion codes and loyalty tiers. Unit prices from the catalog are 5 for socks, 20 for
 * the red shirt and 22 for the blue shirt. Gift cards cost the amount given on the listing. Most
 * tests build a cart with the Add helper, which works at Detailed level, then read it back with
 * Get at the level under test. Carts live in the runtime store shared through Channel, so every
 * test starts from a new cart or a new random customer id.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Tests
{
    using System;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Xunit;

    /// <summary>
    /// The shopping cart calls of <see cref="ShoppingCartController" />, made as a storefront makes them.
    /// </summary>
    public class ShoppingCartControllerTests
    {
        private readonly ShoppingCartController controller = Channel.CartController();

        /// <summary>
        /// Add items prices plain variant and gift card listings in a new cart.
        /// </summary>
        [Fact]
        public void AddItemsPricesPlainVariantAndGiftCardListingsInANewCart()
        {
            // Total is 2 × 5 for socks + 20 for the shirt + 25 for the gift card = 55.
            ShoppingCart cart = this.Add(null, null, Listing(Channel.Socks, 2), Listing(Channel.RedShirt, 1), Listing(Channel.GiftCard, 1, 25m));

            Assert.False(string.IsNullOrEmpty(cart.CartId));
            TransactionItem shirt = cart.Items.Single(i => i.ProductId == Channel.RedShirt);
            Assert.Equal("SHIRT", shirt.ItemId);
            // The shirt listing is the variant, so its line carries the master item id SHIRT and
            // the RED-M dimension.
            Assert.Equal("RED-M", shirt.VariantInventoryDimensionId);
            Assert.Equal("$20.00", shirt.PriceWithCurrency);
            Assert.Equal("$25.00", cart.Items.Single(i => i.ProductId == Channel.GiftCard).PriceWithCurrency);
            Assert.Equal(55m, cart.TotalAmount);
            Assert.Equal("$55.00", cart.TotalAmountWithCurrency);
        }

        /// <summary>
        /// Add items for a customer adds to its active cart.
        /// </summary>
        [Fact]
        public void AddItemsForACustomerAddsToItsActiveCart()
        {
            string customerId = Guid.NewGuid().ToString();

            // With no cart id but a customer id, the first call makes the customer's cart and the
            // second adds to that same cart.
            ShoppingCart first = this.Add(null, customerId, Listing(Channel.Socks, 1));
            ShoppingCart second = this.Add(null, customerId, Listing(Channel.BlueShirt, 1));

            Assert.Equal(first.CartId, second.CartId);
            Assert.Equal(2, second.Items.Count);
            // One pair of socks at 5 plus the blue shirt at 22.
            Assert.Equal(5m + 22m, second.TotalAmount);
        }

        /// <summary>
        /// Quantities of zero are refused and change nothing.
        /// </summary>
        [Fact]
        public void QuantitiesOfZeroAreRefusedAndChangeNothing()
        {
            ShoppingCart cart = this.Add(null, null, Listing(Channel.Socks, 1));
            TransactionItem line = cart.Items.Single();

            // A quantity of 0 is refused with InvalidQuantity both when adding and when updating a
            // line.
            var added = Assert.Throws<DataValidationException>(() => this.Add(cart.CartId, null, Listing(Channel.RedShirt, 0)));
            var updated = Assert.Throws<DataValidationException>(() => this.controller.UpdateItems(cart.CartId, null, new[] { new TransactionItem { LineId = line.LineId, Quantity = 0 } }, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine));

            Assert.Equal(DataValidationErrors.InvalidQuantity, added.ErrorResourceId);
            Assert.Equal(DataValidationErrors.InvalidQuantity, updated.ErrorResourceId);
            // After both refusals the cart still holds 1 pair of socks at a total of 5.
            ShoppingCart unchanged = this.Get(cart.CartId, ShoppingCartDataLevel.Minimal);
            Assert.Equal(1, unchanged.Items.Single().Quantity);
            Assert.Equal(5m, unchanged.TotalAmount);
        }

        /// <summary>
        /// Get shopping cart fills what each data level asks.
        /// </summary>
        [Fact]
        public void GetShoppingCartFillsWhatEachDataLevelAsks()
        {
            string cartId = this.Add(null, null, Listing(Channel.Socks, 2)).CartId;

            // Minimal fills the line image, product URL and formatted total but leaves the
            // subtotal and line price null. Detailed fills those as well.
            ShoppingCart minimal = this.Get(cartId, ShoppingCartDataLevel.Minimal);
            ShoppingCart detailed = this.Get(cartId, ShoppingCartDataLevel.Detailed);

            TransactionItem item = minimal.Items.Single();
            Assert.Equal("/img/socks.png", item.Image.Url);
            Assert.Equal("/products/P100/100", item.ProductUrl);
            Assert.Equal("$10.00", minimal.TotalAmountWithCurrency);
            Assert.Null(minimal.SubtotalWithCurrency);
            Assert.Null(item.PriceWithCurrency);
            Assert.Equal("$10.00", detailed.SubtotalWithCurrency);
            // No code is applied and no tax is charged, so both amounts are $0.00.
            Assert.Equal("$0.00", detailed.DiscountAmountWithCurrency);
            Assert.Equal("$0.00", detailed.TaxAmountWithCurrency);
            Assert.Equal(Commerce.Runtime.DataModel.CartType.Shopping, detailed.CartType);
            Assert.Equal("$5.00", detailed.Items.Single().PriceWithCurrency);
        }

        /// <summary>
        /// Get shopping cart refuses an unknown or empty id.
        /// </summary>
        [Fact]
        public void GetShoppingCartRefusesAnUnknownOrEmptyId()
        {
            var unknown = Assert.Throws<DataValidationException>(() => this.Get("no-such-cart", ShoppingCartDataLevel.Minimal));

            Assert.Equal(DataValidationErrors.CartNotFound, unknown.ErrorResourceId);
            // A blank id throws ArgumentNullException before any lookup, while an unknown id gives
            // CartNotFound.
            Assert.Throws<ArgumentNullException>(() => this.Get(" ", ShoppingCartDataLevel.Minimal));
        }

        /// <summary>
        /// Remove items takes the lines and their amounts away.
        /// </summary>
        [Fact]
        public void RemoveItemsTakesTheLinesAndTheirAmountsAway()
        {
            ShoppingCart cart = this.Add(null, null, Listing(Channel.Socks, 2), Listing(Channel.RedShirt, 1));
            string socksLine = cart.Items.Single(i => i.ProductId == Channel.Socks).LineId;

            // Lines are removed by line id; only the 20 shirt remains.
            ShoppingCart removed = this.controller.RemoveItems(cart.CartId, null, new[] { socksLine }, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine);

            Assert.Equal(Channel.RedShirt, removed.Items.Single().ProductId);
            Assert.Equal(20m, removed.TotalAmount);
        }

        /// <summary>
        /// Update items changes quantities and totals.
        /// </summary>
        [Fact]
        public void UpdateItemsChangesQuantitiesAndTotals()
        {
            ShoppingCart cart = this.Add(null, null, Listing(Channel.Socks, 2), Listing(Channel.RedShirt, 1));
            string socksLine = cart.Items.Single(i => i.ProductId == Channel.Socks).LineId;

            ShoppingCart updated = this.controller.UpdateItems(cart.CartId, null, new[] { new TransactionItem { LineId = socksLine, Quantity = 3 } }, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine);

            Assert.Equal(3, updated.Items.Single(i => i.LineId == socksLine).Quantity);
            // 3 × 5 for socks + 20 for the shirt.
            Assert.Equal(15m + 20m, updated.TotalAmount);
            // Updating an unknown cart gives CartNotFound even with a valid line id from another
            // cart.
            var unknown = Assert.Throws<DataValidationException>(() => this.controller.UpdateItems("no-such-cart", null, new[] { new TransactionItem { LineId = socksLine, Quantity = 3 } }, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine));
            Assert.Equal(DataValidationErrors.CartNotFound, unknown.ErrorResourceId);
        }

        /// <summary>
        /// Move items between carts empties the source into the destination.
        /// </summary>
        [Fact]
        public void MoveItemsBetweenCartsEmptiesTheSourceIntoTheDestination()
        {
            string source = this.Add(null, null, Listing(Channel.Socks, 2), Listing(Channel.GiftCard, 1, 25m)).CartId;
            string destination = this.Add(null, null, Listing(Channel.RedShirt, 1)).CartId;
            // Add with no listings still creates a cart with an id, which is used as an empty
            // source.
            string empty = this.Add(null, null).CartId;

            ShoppingCart moved = this.controller.MoveItemsBetweenCarts(source, destination, null, ShoppingCartDataLevel.Detailed, Channel.Validator, Channel.SearchEngine);
            // Moving from an empty cart leaves the destination as it is: 3 lines and a total of
            // 55.
            ShoppingCart unchanged = this.controller.MoveItemsBetweenCarts(empty, destination, null, ShoppingCartDataLevel.Detailed, Channel.Validator, Channel.SearchEngine);

            Assert.Equal(destination, moved.CartId);
            // The product ids are sorted on both sides, so line order after the move is not
            // checked.
            Assert.Equal(new[] { Channel.Socks, Channel.GiftCard, Channel.RedShirt }.OrderBy(i => i), moved.Items.Select(i => i.ProductId).OrderBy(i => i));
            // The gift card keeps its amount of 25 in the destination.
            Assert.Equal("$25.00", moved.Items.Single(i => i.ProductId == Channel.GiftCard).PriceWithCurrency);
            Assert.Equal(55m, moved.TotalAmount);
            // The source cart still exists but has no lines, so Get on it does not throw.
            Assert.Empty(this.Get(source, ShoppingCartDataLevel.Minimal).Items);
            Assert.Equal(55m, unchanged.TotalAmount);
            Assert.Equal(3, unchanged.Items.Count);
        }

        /// <summary>
        /// Get active shopping cart gives the customer's cart until it expires.
        /// </summary>
        [Fact]
        public void GetActiveShoppingCartGivesTheCustomersCartUntilItExpires()
        {
            string customerId = Guid.NewGuid().ToString();
            // A customer with no cart gets null, not an exception.
            Assert.Null(this.controller.GetActiveShoppingCart(customerId, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine));
            string cartId = this.Add(null, customerId, Listing(Channel.Socks, 1)).CartId;

            // The tests' App.config sets StoreFront_ShoppingCartExpiryTerm to 30 days.
            Channel.Runtime.Store.Carts[cartId].ModifiedDateTime = DateTimeOffset.UtcNow.AddDays(-30);
            // A cart modified 30 days ago still counts as active, but one modified 31 days ago
            // gives null.
            ShoppingCart active = this.controller.GetActiveShoppingCart(customerId, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine);
            Channel.Runtime.Store.Carts[cartId].ModifiedDateTime = DateTimeOffset.UtcNow.AddDays(-31);
            ShoppingCart expired = this.controller.GetActiveShoppingCart(customerId, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine);

            Assert.Equal(cartId, active.CartId);
            Assert.Null(expired);
        }

        /// <summary>
        /// Claim anonymous cart gives it to the customer once.
        /// </summary>
        [Fact]
        public void ClaimAnonymousCartGivesItToTheCustomerOnce()
        {
            string cartId = this.Add(null, null, Listing(Channel.Socks, 2)).CartId;
            string customerId = Guid.NewGuid().ToString();

            ShoppingCart claimed = this.controller.ClaimAnonymousCart(cartId, customerId, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine);
            // The cart now belongs to the first customer, so a second claim by anyone else gives
            // null.
            ShoppingCart claimedAgain = this.controller.ClaimAnonymousCart(cartId, "someone else", ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine);

            Assert.Equal(2, claimed.Items.Single().Quantity);
            // The claimed cart becomes the customer's active cart.
            Assert.Equal(cartId, this.controller.GetActiveShoppingCart(customerId, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine).CartId);
            Assert.Null(claimedAgain);
        }

        /// <summary>
        /// Add or remove promotion code changes the discount and refuses unknown codes.
        /// </summary>
        [Fact]
        public void AddOrRemovePromotionCodeChangesTheDiscountAndRefusesUnknownCodes()
        {
            string cartId = this.Add(null, null, Listing(Channel.Socks, 2), Listing(Channel.RedShirt, 1)).CartId;

            // Adding SAVE10 to 2 socks and a shirt (10 + 20 = 30) takes 3 off, leaving 27.
            // Removing the code brings the total back to 30.
            ShoppingCart added = this.PromotionCode(cartId, "SAVE10", true);
            ShoppingCart removed = this.PromotionCode(cartId, "SAVE10", false);

            Assert.Equal("SAVE10", added.DiscountCodes.Single());
            Assert.Equal(3m, added.DiscountAmount);
            Assert.Equal(27m, added.TotalAmount);
            // The first line names SAVE10 in its offer names.
            Assert.Equal("SAVE10", added.Items.First().OfferNames);
            Assert.Empty(removed.DiscountCodes);
            Assert.Equal(0m, removed.DiscountAmount);
            Assert.Equal(30m, removed.TotalAmount);
            // An unknown code throws DataValidationException when added.
            Assert.Throws<DataValidationException>(() => this.PromotionCode(cartId, "NOSUCHCODE", true));
        }

        /// <summary>
        /// Get all promotions for shopping cart shows them only at data level all.
        /// </summary>
        [Fact]
        public void GetAllPromotionsForShoppingCartShowsThemOnlyAtDataLevelAll()
        {
            string cartId = this.Add(null, null, Listing(Channel.Socks, 1), Listing(Channel.RedShirt, 1)).CartId;

            // One pair of socks and a shirt. The socks promotion is listed at cart level and on
            // the socks line only, and only at data level All.
            ShoppingCart all = this.controller.GetAllPromotionsForShoppingCart(cartId, ShoppingCartDataLevel.All, Channel.Validator, Channel.SearchEngine);
            ShoppingCart detailed = this.controller.GetAllPromotionsForShoppingCart(cartId, ShoppingCartDataLevel.Detailed, Channel.Validator, Channel.SearchEngine);

            Assert.Equal("Three socks for the price of two", all.PromotionLines.Single());
            Assert.Single(all.Items.Single(i => i.ProductId == Channel.Socks).PromotionLines);
            Assert.Empty(all.Items.Single(i => i.ProductId == Channel.RedShirt).PromotionLines);
            // At Detailed level the lists are empty, not null.
            Assert.Empty(detailed.PromotionLines);
            Assert.All(detailed.Items, i => Assert.Empty(i.PromotionLines));
        }

        /// <summary>
        /// Cart affiliation loyalty tiers read back as set replacing earlier ones.
        /// </summary>
        [Fact]
        public void CartAffiliationLoyaltyTiersReadBackAsSetReplacingEarlierOnes()
        {
            string cartId = this.Add(null, null, Listing(Channel.Socks, 1)).CartId;

            this.controller.SetCartAffiliationLoyaltyTiers(cartId, new long[] { 1, 2 });
            // The second call replaces the tiers from the first instead of adding to them.
            this.controller.SetCartAffiliationLoyaltyTiers(cartId, new long[] { 3, 4 });

            Assert.Equal(new long[] { 3, 4 }, this.controller.GetCartAffiliationLoyaltyTiers(cartId));
            // Both setting and reading tiers on an unknown cart give CartNotFound.
            Assert.Equal(DataValidationErrors.CartNotFound, Assert.Throws<DataValidationException>(() => this.controller.SetCartAffiliationLoyaltyTiers("no-such-cart", new long[] { 1 })).ErrorResourceId);
            Assert.Equal(DataValidationErrors.CartNotFound, Assert.Throws<DataValidationException>(() => this.controller.GetCartAffiliationLoyaltyTiers("no-such-cart")).ErrorResourceId);
        }

        /// <summary>
        /// The gift card amount defaults to 0 for listings that are not gift cards.
        /// </summary>
        private static Listing Listing(long listingId, int quantity, decimal giftCardAmount = 0)
        {
            return new Listing { ListingId = listingId, Quantity = quantity, GiftCardAmount = giftCardAmount };
        }

        /// <summary>
        /// Works at Detailed level, so line prices and formatted amounts are filled in the returned
        /// cart.
        /// </summary>
        private ShoppingCart Add(string cartId, string customerId, params Listing[] listings)
        {
            return this.controller.AddItems(cartId, customerId, listings, ShoppingCartDataLevel.Detailed, Channel.Validator, Channel.SearchEngine);
        }

        /// <summary>
        /// Reads the cart at the given level with no customer id.
        /// </summary>
        private ShoppingCart Get(string cartId, ShoppingCartDataLevel dataLevel)
        {
            return this.controller.GetShoppingCart(cartId, null, dataLevel, Channel.Validator, Channel.SearchEngine);
        }

        /// <summary>
        /// isAdd true adds the code and false removes it; the cart comes back at Detailed level.
        /// </summary>
        private ShoppingCart PromotionCode(string cartId, string code, bool isAdd)
        {
            return this.controller.AddOrRemovePromotionCode(cartId, null, code, isAdd, ShoppingCartDataLevel.Detailed, Channel.Validator, Channel.SearchEngine);
        }
    }
}
