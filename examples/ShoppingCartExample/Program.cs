/*
 * Seeds the shared commerce runtime's channel store with currency, language, two products, their
 * prices and one discount code, then drives the customer and shopping cart controllers against
 * that data and prints the resulting cart. Each controller is given the configuration through
 * SetConfiguration before its first call, and the customer controller also gets an authorization
 * manager. The cart returned by AddItems supplies the CartId for the promotion code call, and the
 * customer's AccountNumber ties both calls to one customer.
 */
namespace ShoppingCartExample
{
    using System;
    using System.Globalization;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using StorefrontStandIn;
    using Models = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Plays the storefront: fills the stand-in channel, signs a customer up, fills its cart and prints it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the example.
        /// </summary>
        public static void Main()
        {
            // CrtUtilities always returns the same runtime, so the managers that the controllers
            // create later read the products, prices and codes written here.
            ChannelStore store = CrtUtilities.GetCommerceRuntime().Store;
            store.Configuration.Currency = "USD";
            store.Configuration.DefaultLanguageId = "en-US";
            store.Products.Add(new Product { RecordId = 1, ItemId = "MUG", ProductNumber = "P1", ProductName = "Coffee mug" });
            store.Products.Add(new Product { RecordId = 2, ItemId = "TEA", ProductNumber = "P2", ProductName = "Green tea" });
            // The keys match the products' RecordId values 1 and 2; when prices are calculated,
            // each cart line's Price is set from AdjustedPrice.
            store.Prices[1] = new ProductPrice { BasePrice = 12m, AdjustedPrice = 12m };
            store.Prices[2] = new ProductPrice { BasePrice = 4.5m, AdjustedPrice = 4.5m };
            // The value is a percentage, and the cart code rejects any code that is not a key
            // here. For example, 12 x 2 = 24 gives 2.40, and 4.5 x 3 = 13.5 gives 1.35.
            store.DiscountCodes["WELCOME"] = 10m;

            var configuration = new StorefrontConfiguration("en-US");
            var productValidator = new ProductValidator();
            var searchEngine = new SearchEngine();

            var customerController = new CustomerController();
            customerController.SetConfiguration(configuration);
            customerController.SetAuthorizationManager(new AuthorizationManager());
            Models.Customer customer = customerController.CreateCustomer(new Models.Customer { Email = "ann@example.com", FirstName = "Ann", LastName = "Lee" }, "user-ann");

            var shoppingCartController = new ShoppingCartController();
            shoppingCartController.SetConfiguration(configuration);
            var listings = new[] { new Models.Listing { ListingId = 1, Quantity = 2 }, new Models.Listing { ListingId = 2, Quantity = 3 } };
            Models.ShoppingCart cart = shoppingCartController.AddItems(null, customer.AccountNumber, listings, Models.ShoppingCartDataLevel.Detailed, productValidator, searchEngine);
            // The managers return copies of the stored cart, so the old reference is replaced with
            // the one returned here.
            cart = shoppingCartController.AddOrRemovePromotionCode(cart.CartId, customer.AccountNumber, "WELCOME", true, Models.ShoppingCartDataLevel.Detailed, productValidator, searchEngine);

            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Cart of {0} {1} ({2})", customer.FirstName, customer.LastName, customer.AccountNumber));
            foreach (Models.TransactionItem item in cart.Items)
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0,-4} {1} x {2,-7} {3,8}", item.ItemId, item.Quantity, item.PriceWithCurrency, item.NetAmountWithCurrency));
            }

            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Subtotal {0,18}", cart.SubtotalWithCurrency));
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Discount {0,18}  ({1})", cart.DiscountAmountWithCurrency, string.Join(", ", cart.DiscountCodes)));
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Total    {0,18}", cart.TotalAmountWithCurrency));
        }
    }
}
