/*
 * Sets up the single channel that every test in the assembly runs against. It holds fixed product
 * ids, plus a configuration, search engine and validator shared by all tests. A module initializer
 * fills the runtime's store with categories, products, variants, a kit, prices, stock, a discount
 * code, delivery and tender types, and loyalty cards. Test parallelization is turned off because
 * every test reads the same store through Runtime, and one test edits its tender types before
 * restoring them. Product and Components build the repeated content so that ids, numbers and
 * descriptions follow one pattern.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Tests
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using StorefrontStandIn;

    /// <summary>
    /// The channel the tests run on, filled once into the process's one runtime, and the storefront's stand-ins.
    /// </summary>
    internal static class Channel
    {
        /// <summary>
        /// Ids in the same hundred belong together: 201 and 202 are variants of the shirt master
        /// 200, and 401 and 402 are variants of the kit master 400.
        /// </summary>
        public const long Socks = 100;
        public const long ShirtMaster = 200;
        public const long RedShirt = 201;
        public const long BlueShirt = 202;
        public const long GiftCard = 300;
        public const long KitMaster = 400;
        public const long SocksAndRedShirtKit = 401;
        public const long SocksAndBlueShirtKit = 402;
        public const long Scarf = 500;

        /// <summary>
        /// en-US is also the channel's default language. It is the only culture key under which
        /// Product stores the Image property that the search engine reads.
        /// </summary>
        public static readonly StorefrontConfiguration Configuration = new StorefrontConfiguration("en-US");
        public static readonly SearchEngine SearchEngine = new SearchEngine();
        public static readonly ProductValidator Validator = new ProductValidator();

        /// <summary>
        /// Fills the channel into the runtime when the tests' module loads, so before any test runs.
        /// </summary>
        [ModuleInitializer]
        internal static void Fill()
        {
            // Every setting below is written onto the runtime's store in place, so anything that
            // reads the store later sees this data.
            ChannelStore store = Runtime.Store;
            store.Configuration.Currency = "USD";
            store.Configuration.DefaultLanguageId = "en-US";
            store.Configuration.GiftCardItemId = "GIFT";
            // Asia/Tokyo is nine hours ahead of UTC, which is the shift the tests expect in
            // converted dates and times.
            store.Configuration.TimeZoneInfoId = "Asia/Tokyo";
            store.Categories.Add(new Category { RecordId = 10 });
            store.Categories.Add(new Category { RecordId = 11 });

            // Socks and the shirt go in category 10, and the gift card and kit go in 11. Scarf
            // goes in 0, which is not one of the channel's categories.
            store.Products.Add(Product(Socks, "SOCK", "Socks", 10, "/img/socks.png"));
            Product shirt = Product(ShirtMaster, "SHIRT", "Shirt", 10, "/img/shirt.png");
            shirt.CompositionInformation = new ProductCompositionInformation();
            shirt.CompositionInformation.VariantInformation.Variants.Add(new ProductVariant { DistinctProductVariantId = RedShirt, ItemId = "SHIRT", InventoryDimensionId = "RED-M", Color = "Red", Size = "M", Style = "Slim" });
            shirt.CompositionInformation.VariantInformation.Variants.Add(new ProductVariant { DistinctProductVariantId = BlueShirt, ItemId = "SHIRT", InventoryDimensionId = "BLUE-L", Color = "Blue", Size = "L", Style = "Loose" });
            store.Products.Add(shirt);
            // Item id GIFT matches the channel's GiftCardItemId.
            store.Products.Add(Product(GiftCard, "GIFT", "Gift card", 11, null));
            store.Products.Add(Product(Scarf, "SCARF", "Scarf", 0, null));

            Product kit = Product(KitMaster, "BOX", "Gift box", 11, "/img/box.png");
            kit.IsKit = true;
            // The search engine's kit lookup only picks products with IsKit set and reads this
            // definition's variant-to-component map, so the kit needs both.
            kit.CompositionInformation = new ProductCompositionInformation { KitDefinition = new KitDefinition() };
            kit.CompositionInformation.VariantInformation.Variants.Add(new ProductVariant { DistinctProductVariantId = SocksAndRedShirtKit, ItemId = "BOX-RED", Configuration = "C-RED" });
            kit.CompositionInformation.VariantInformation.Variants.Add(new ProductVariant { DistinctProductVariantId = SocksAndBlueShirtKit, ItemId = "BOX-BLUE", Configuration = "C-BLUE" });
            KitLineDefinition socksLine = new KitLineDefinition { KitLineIdentifier = 1 };
            socksLine.IndexedComponentProperties[Socks] = new KitLineProductProperty { KitLineIdentifier = 1, ProductId = Socks, Quantity = 2, Charge = 1.5m };
            KitLineDefinition shirtLine = new KitLineDefinition { KitLineIdentifier = 2 };
            shirtLine.IndexedComponentProperties[ShirtMaster] = new KitLineProductProperty { KitLineIdentifier = 2, ProductId = ShirtMaster, Quantity = 1, Charge = 0 };
            kit.CompositionInformation.KitDefinition.KitLineDefinitions.Add(socksLine);
            kit.CompositionInformation.KitDefinition.KitLineDefinitions.Add(shirtLine);
            kit.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap[SocksAndRedShirtKit] = Components(RedShirt);
            kit.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap[SocksAndBlueShirtKit] = Components(BlueShirt);
            store.Products.Add(kit);

            // RedShirt has no price entry of its own, while BlueShirt has 22. The kit master's
            // adjusted price of 28 sits below its base of 30, with a discount amount of 3.
            store.Prices[Socks] = new ProductPrice { BasePrice = 5m, AdjustedPrice = 5m };
            store.Prices[ShirtMaster] = new ProductPrice { BasePrice = 20m, AdjustedPrice = 20m };
            store.Prices[BlueShirt] = new ProductPrice { BasePrice = 22m, AdjustedPrice = 22m };
            store.Prices[KitMaster] = new ProductPrice { BasePrice = 30m, AdjustedPrice = 28m, DiscountAmount = 3m };
            // Only kit variant 401 has stock, 7 units.
            store.Inventory[SocksAndRedShirtKit] = 7;
            store.DiscountCodes["SAVE10"] = 10m;
            store.Promotions[Socks] = new List<string> { "Three socks for the price of two" };
            store.DeliveryOptions.Add(new DeliveryOption { Code = "SHIP", Description = "Standard shipping" });
            // Each operation appears exactly once, which the tender line tests rely on to find a
            // single match.
            store.TenderTypes.Add(new TenderType { TenderTypeId = "CARD", OperationId = (int)RetailOperation.PayCard });
            store.TenderTypes.Add(new TenderType { TenderTypeId = "GC", OperationId = (int)RetailOperation.PayGiftCertificate });
            store.TenderTypes.Add(new TenderType { TenderTypeId = "LOY", OperationId = (int)RetailOperation.PayLoyalty });
            // One card is usable as a tender and one is blocked, so both cases exist in the store.
            store.LoyaltyCards.Add(new LoyaltyCard { CardNumber = "LC-OK", CardTenderType = Commerce.Runtime.DataModel.LoyaltyCardTenderType.AsCardTender });
            store.LoyaltyCards.Add(new LoyaltyCard { CardNumber = "LC-BLOCKED", CardTenderType = Commerce.Runtime.DataModel.LoyaltyCardTenderType.Blocked });
        }

        /// <summary>
        /// The runtime is fetched on each access rather than stored. Fill and the tests rely on it
        /// returning the same runtime whose store Fill filled.
        /// </summary>
        public static CommerceRuntime Runtime
        {
            get
            {
                return CrtUtilities.GetCommerceRuntime();
            }
        }

        /// <summary>
        /// Each call gives a new controller with the shared en-US configuration already set.
        /// </summary>
        public static ShoppingCartController CartController()
        {
            var controller = new ShoppingCartController();
            controller.SetConfiguration(Configuration);
            return controller;
        }

        private static Product Product(long recordId, string itemId, string name, long categoryId, string imageUrl)
        {
            // ProductNumber is "P" followed by the record id, so product 200 gets P200, the value
            // the search engine puts in product URLs.
            var product = new Product { RecordId = recordId, ItemId = itemId, ProductNumber = "P" + recordId, ProductName = name, Description = name + " description" };
            product.CategoryIds.Add(categoryId);
            // A null imageUrl still yields an Image property, with a null Url and the product name
            // as alt text.
            product.IndexedProperties["en-US"] = new ProductPropertyDictionary { { "Image", new ProductProperty { Value = new RichMediaLocations { Url = imageUrl, AltText = name } } } };
            return product;
        }

        private static KitVariantContent Components(long shirtVariant)
        {
            var content = new KitVariantContent();
            content.KitComponentKeyList.Add(new KitComponentKey { KitLineIdentifier = 1, DistinctProductId = Socks });
            content.KitComponentKeyList.Add(new KitComponentKey { KitLineIdentifier = 2, DistinctProductId = shirtVariant });
            return content;
        }
    }
}
