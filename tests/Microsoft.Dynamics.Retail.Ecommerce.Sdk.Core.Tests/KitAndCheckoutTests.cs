/*
 * Checks the kit, pricing, loyalty card and checkout calls of the cart controller against the
 * catalog, prices and cards reached through Channel. Kit tests pass the socks and red shirt lines
 * to the kit master and expect the gift box variant with its three price levels and its
 * availability. Checkout tests first build a shopping cart with NewCartWithLoyaltyCard. That
 * helper adds items, writes a loyalty card id straight into the stored cart through OrderManager
 * and then adds the SAVE10 code. CommenceCheckout is then expected to copy that cart into a new
 * checkout cart and leave the source untouched.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Tests
{
    using System;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Xunit;
    using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// The kit, price, availability, loyalty and checkout calls of <see cref="ShoppingCartController" />.
    /// </summary>
    public class KitAndCheckoutTests
    {
        private static readonly KitLine[] socksAndRedShirt = { new KitLine { LineId = 1, ProductId = Channel.Socks }, new KitLine { LineId = 2, ProductId = Channel.RedShirt } };

        /// <summary>
        /// Each test gets a new controller from Channel, but carts are kept in the shared runtime
        /// store.
        /// </summary>
        private readonly ShoppingCartController controller = Channel.CartController();

        /// <summary>
        /// Get kit configuration information gives the kit variant with its prices and availability.
        /// </summary>
        [Fact]
        public void GetKitConfigurationInformationGivesTheKitVariantWithItsPricesAndAvailability()
        {
            // The fourth argument may be null here; the next test shows that null kit lines, a
            // null search engine or a zero in either of the first two numbers each throw.
            KitConfigurationInformation kit = this.controller.GetKitConfigurationInformation(Channel.KitMaster, 1, socksAndRedShirt, null, Channel.SearchEngine);

            Assert.Equal("Gift box", kit.Title);
            Assert.Equal("BOX-RED", kit.CustomerItemNumber);
            Assert.Equal(Channel.SocksAndRedShirtKit, kit.ProductIdentifier);
            Assert.Equal("C-RED", kit.ConfigurationIdentifier);
            // The three price levels are 30, 28 and 25, each also formatted with a dollar sign and
            // two decimals.
            Assert.Equal(30m, kit.BasePrice);
            Assert.Equal("$30.00", kit.BasePriceWithCurrency);
            Assert.Equal(28m, kit.AdjustedPrice);
            Assert.Equal("$28.00", kit.AdjustedPriceWithCurrency);
            Assert.Equal(25m, kit.DiscountedPrice);
            Assert.Equal("$25.00", kit.DiscountedPriceWithCurrency);
            // The availability count comes back as 7 for this kit variant.
            Assert.Equal(7m, kit.AvailabilityCount);

            var pricingController = new PricingController();
            pricingController.SetConfiguration(Channel.Configuration);
            // Pricing the red shirt variant on its own gives the RED-M inventory dimension, the
            // same one the cart tests expect on the shirt line.
            Assert.Equal("RED-M", pricingController.GetIndependentProductPriceDiscount(new[] { Channel.RedShirt }, 0, 0, null, null).Single().InventoryDimensionId);
        }

        /// <summary>
        /// Get kit configuration information checks its arguments.
        /// </summary>
        [Fact]
        public void GetKitConfigurationInformationChecksItsArguments()
        {
            Assert.Throws<ArgumentNullException>(() => this.controller.GetKitConfigurationInformation(Channel.KitMaster, 1, null, null, Channel.SearchEngine));
            Assert.Throws<ArgumentNullException>(() => this.controller.GetKitConfigurationInformation(0, 1, socksAndRedShirt, null, Channel.SearchEngine));
            // A zero in the second number throws ArgumentNullException too, not an out-of-range
            // exception.
            Assert.Throws<ArgumentNullException>(() => this.controller.GetKitConfigurationInformation(Channel.KitMaster, 0, socksAndRedShirt, null, Channel.SearchEngine));
            Assert.Throws<ArgumentNullException>(() => this.controller.GetKitConfigurationInformation(Channel.KitMaster, 1, socksAndRedShirt, null, null));
        }

        /// <summary>
        /// Cart at data level all carries kit components.
        /// </summary>
        [Fact]
        public void CartAtDataLevelAllCarriesKitComponents()
        {
            var listing = new Listing { ListingId = Channel.SocksAndRedShirtKit, Quantity = 1 };

            // A null cart id and customer id start a new anonymous cart, and data level All is
            // what fills the kit components.
            ShoppingCart cart = this.controller.AddItems(null, null, new[] { listing }, ShoppingCartDataLevel.All, Channel.Validator, Channel.SearchEngine);

            TransactionItem kit = cart.Items.Single();
            Assert.Equal(TransactionItemType.Kit, kit.ItemType);
            TransactionItem socks = kit.KitComponents.Single(c => c.ProductId == Channel.Socks);
            Assert.Equal("Socks", socks.ProductName);
            Assert.Equal("P100", socks.ProductNumber);
            Assert.Equal("Socks description", socks.Description);
            Assert.Equal("/img/socks.png", socks.Image.Url);
            Assert.Equal("/products/P100/100", socks.ProductUrl);
            // The kit holds 2 socks, so the socks component has quantity 2 and its own price of
            // $1.50.
            Assert.Equal(2, socks.Quantity);
            Assert.Equal("$1.50", socks.PriceWithCurrency);
            // A product with no color gives an empty string, not null.
            Assert.Equal(string.Empty, socks.Color);

            // The shirt is found by its variant id, and its kit line properties through its master.
            TransactionItem shirt = kit.KitComponents.Single(c => c.ProductId == Channel.RedShirt);
            Assert.Equal("Shirt", shirt.ProductName);
            Assert.Equal("Red", shirt.Color);
            Assert.Equal("M", shirt.Size);
            Assert.Equal("Slim", shirt.Style);
            Assert.Equal("/img/shirt.png", shirt.Image.Url);
            Assert.Equal(1, shirt.Quantity);
            // The shirt component shows the text Included instead of a price.
            Assert.Equal("Included", shirt.PriceWithCurrency);
        }

        /// <summary>
        /// Commence checkout copies the cart and leaves it as it was.
        /// </summary>
        [Fact]
        public void CommenceCheckoutCopiesTheCartAndLeavesItAsItWas()
        {
            ShoppingCart shopping = this.NewCartWithLoyaltyCard("LC-OK");
            // A first checkout is made only to get a checkout cart id to pass as the previous one
            // below.
            string previousCheckout = this.controller.CommenceCheckout(shopping.CartId, null, null, Channel.Validator, Channel.SearchEngine, ShoppingCartDataLevel.Detailed).CartId;

            // Passing the earlier checkout id as the previous one deletes that cart, which is why
            // Get on it throws later.
            ShoppingCart checkout = this.controller.CommenceCheckout(shopping.CartId, null, previousCheckout, Channel.Validator, Channel.SearchEngine, ShoppingCartDataLevel.Detailed);

            Assert.NotEqual(shopping.CartId, checkout.CartId);
            Assert.Equal(DataModel.CartType.Checkout, checkout.CartType);
            Assert.Equal(shopping.Items.Select(i => i.ProductId), checkout.Items.Select(i => i.ProductId));
            // Checkout lines hold the same products but none of the shopping cart's line ids.
            Assert.Empty(checkout.Items.Select(i => i.LineId).Intersect(shopping.Items.Select(i => i.LineId)));
            Assert.Equal("SAVE10", checkout.DiscountCodes.Single());
            Assert.Equal(shopping.TotalAmount, checkout.TotalAmount);
            Assert.Equal("LC-OK", checkout.LoyaltyCardId);
            // The shopping cart keeps its total and its 2 lines after checkout.
            Assert.Equal(shopping.TotalAmount, this.Get(shopping.CartId).TotalAmount);
            Assert.Equal(2, this.Get(shopping.CartId).Items.Count);
            Assert.Throws<DataValidationException>(() => this.Get(previousCheckout));
            var unknown = Assert.Throws<DataValidationException>(() => this.controller.CommenceCheckout("no-such-cart", null, null, Channel.Validator, Channel.SearchEngine, ShoppingCartDataLevel.Detailed));
            // An unknown source cart id gives CartNotFound.
            Assert.Equal(DataValidationErrors.CartNotFound, unknown.ErrorResourceId);
        }

        /// <summary>
        /// Commence checkout clears a blocked or unknown loyalty card and only traces a failed delete.
        /// </summary>
        [Fact]
        public void CommenceCheckoutClearsABlockedOrUnknownLoyaltyCardAndOnlyTracesAFailedDelete()
        {
            ShoppingCart blocked = this.NewCartWithLoyaltyCard("LC-BLOCKED");
            ShoppingCart unknown = this.NewCartWithLoyaltyCard("LC-UNKNOWN");

            // "no-such-cart" as the previous checkout cannot be deleted, yet the checkout is still
            // returned, so a failed delete does not stop it.
            ShoppingCart blockedCheckout = this.controller.CommenceCheckout(blocked.CartId, null, "no-such-cart", Channel.Validator, Channel.SearchEngine, ShoppingCartDataLevel.Detailed);
            ShoppingCart unknownCheckout = this.controller.CommenceCheckout(unknown.CartId, null, null, Channel.Validator, Channel.SearchEngine, ShoppingCartDataLevel.Detailed);

            // Blocked and unknown cards are cleared to an empty string on the checkout cart.
            Assert.Equal(string.Empty, blockedCheckout.LoyaltyCardId);
            Assert.Equal(string.Empty, unknownCheckout.LoyaltyCardId);
            // The source shopping cart keeps the blocked card.
            Assert.Equal("LC-BLOCKED", this.Get(blocked.CartId).LoyaltyCardId);
        }

        private ShoppingCart NewCartWithLoyaltyCard(string loyaltyCardId)
        {
            // 2 socks plus a gift card of 25.
            var listings = new[] { new Listing { ListingId = Channel.Socks, Quantity = 2 }, new Listing { ListingId = Channel.GiftCard, Quantity = 1, GiftCardAmount = 25m } };
            string cartId = this.controller.AddItems(null, null, listings, ShoppingCartDataLevel.Minimal, Channel.Validator, Channel.SearchEngine).CartId;
            // Writes only the id and loyalty card id through OrderManager, not the controller. The
            // checkout test shows the 2 items are still there afterwards.
            OrderManager.Create(Channel.Runtime).CreateOrUpdateCart(new DataModel.Cart { Id = cartId, LoyaltyCardId = loyaltyCardId });
            // Adding SAVE10 returns the cart at Detailed level, so later tests can compare its
            // totals and discount codes.
            return this.controller.AddOrRemovePromotionCode(cartId, null, "SAVE10", true, ShoppingCartDataLevel.Detailed, Channel.Validator, Channel.SearchEngine);
        }

        private ShoppingCart Get(string cartId)
        {
            return this.controller.GetShoppingCart(cartId, null, ShoppingCartDataLevel.Detailed, Channel.Validator, Channel.SearchEngine);
        }
    }
}
