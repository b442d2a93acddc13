/*
 * Checks the demo controller's catalog reads and the order, channel, checkout, loyalty and
 * shopping cart mappers against the channel that Channel fills in when the module loads. Each test
 * builds its input data models by hand, converts them, and compares ids and strings. Most expected
 * money strings follow the channel's dollar template, and expected times follow the channel's
 * Asia/Tokyo zone. OrderMapper also gets Channel.SearchEngine, which supplies images and product
 * URLs. One test edits the shared tender type list and puts it back in a finally block, which
 * relies on the tests not running in parallel.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Tests
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.DataServices.Messages;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Xunit;
    using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// The catalog calls of <see cref="DemoController" />, and the mapper conversions that no public call reaches.
    /// </summary>
    public class CatalogAndMapperTests
    {
        /// <summary>
        /// A fixed UTC instant at midnight. Asia/Tokyo is nine hours ahead of UTC and has no
        /// daylight saving, so the expected local times are this value plus nine hours.
        /// </summary>
        private static readonly DateTime newYearUtc = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Demo controller gives the categories and their products.
        /// </summary>
        [Fact]
        public void DemoControllerGivesTheCategoriesAndTheirProducts()
        {
            // These are the two categories Channel.Fill adds, in the order it adds them.
            Assert.Equal(new long[] { 10, 11 }, DemoController.GetChannelNavigationalHierarchy().Select(c => c.RecordId));
            // Scarf is filed under category 0, which the channel has no category for, and it is
            // absent from the expected list. The other products come in the order Fill adds them.
            Assert.Equal(
                new[] { Channel.Socks, Channel.ShirtMaster, Channel.GiftCard, Channel.KitMaster },
                DemoController.GetProducts(Channel.Configuration.GetCurrentCulture()).Select(p => p.RecordId));
        }

        /// <summary>
        /// Demo controller get products by ids gives a master for a variant id.
        /// </summary>
        [Fact]
        public void DemoControllerGetProductsByIdsGivesAMasterForAVariantId()
        {
            // RedShirt (201) is a variant of ShirtMaster (200), so its master is expected in its
            // place. Scarf has no variants and comes back as itself.
            var products = DemoController.GetProductsByIds(new[] { Channel.RedShirt, Channel.Scarf });

            Assert.Equal(new[] { Channel.ShirtMaster, Channel.Scarf }, products.Select(p => p.RecordId));
        }

        /// <summary>
        /// Order mapper converts orders with their lines kits and the channel's time zone.
        /// </summary>
        [Fact]
        public void OrderMapperConvertsOrdersWithTheirLinesKitsAndTheChannelsTimeZone()
        {
            // The expected $6.00 order discount is LineDiscount 1 + TotalDiscount 2 +
            // PeriodicDiscountAmount 3. No status is set here, yet the expected Status is Pending.
            var order = new DataModel.SalesOrder { Id = "O1", SalesId = "S1", OrderPlacedDate = newYearUtc, DeliveryMode = "SHIP", SubtotalAmount = 50m, LineDiscount = 1m, TotalDiscount = 2m, PeriodicDiscountAmount = 3m };
            order.DiscountCodes.Add("SAVE10");
            // The shirt line's $4.00 discount comes from its single discount line. Its SHIP code
            // matches the channel's one delivery option, so its description becomes Standard
            // shipping.
            order.SalesLines.Add(new DataModel.SalesLine { ListingId = Channel.RedShirt, Quantity = 2, Price = 20m, DeliveryMode = "SHIP", DiscountLines = { new DataModel.DiscountLine { OfferName = "SAVE10", EffectiveAmount = 4m } } });
            // PICKUP matches no delivery option in the channel, so the expected description is the
            // code itself.
            order.SalesLines.Add(new DataModel.SalesLine { ListingId = Channel.SocksAndRedShirtKit, Quantity = 1, DeliveryMode = "PICKUP" });
            // Id 999 is in no store product list. The expected name is built from the id, the
            // description gets a prefix, and the URL is the inactive link. The color still comes
            // from the line's own variant.
            order.SalesLines.Add(new DataModel.SalesLine { ListingId = 999, ProductId = 999, Description = "Old hat", Variant = new DataModel.ProductVariant { Color = "Grey" } });

            SalesOrder converted = new OrderMapper(Channel.Configuration).ConvertToViewModel(new[] { order }, true, Channel.SearchEngine).Single();

            Assert.Equal("Pending", converted.Status);
            Assert.Equal(newYearUtc.AddHours(9).ToString(), converted.OrderPlacedDate);
            Assert.Equal("Standard shipping", converted.DeliveryModeDescription);
            Assert.Equal("$6.00", converted.DiscountAmountWithCurrency);
            Assert.Equal("$50.00", converted.SubtotalWithCurrency);
            Assert.Equal("SAVE10", converted.DiscountCodes.Single());
            TransactionItem shirt = converted.Items[0];
            // The name comes from the master product, while the color and size come from
            // RedShirt's variant record.
            Assert.Equal("Shirt", shirt.ProductName);
            Assert.Equal("Red", shirt.Color);
            Assert.Equal("M", shirt.Size);
            // ImageData is only checked to contain the master's image URL, so the rest of its
            // content is left unchecked.
            Assert.Contains("/img/shirt.png", shirt.ImageData);
            // The search engine builds this URL from the product number and the listing id.
            // Channel.Product makes the number "P" + 200, giving P200, and 201 is the variant id.
            Assert.Equal("/products/P200/201", shirt.ProductUrl);
            Assert.Equal("$4.00", shirt.DiscountAmountWithCurrency);
            Assert.Equal("Standard shipping", shirt.DeliveryModeDescription);
            TransactionItem kit = converted.Items[1];
            Assert.Equal(TransactionItemType.Kit, kit.ItemType);
            Assert.Equal(new[] { Channel.Socks, Channel.RedShirt }, kit.KitComponents.Select(c => c.ProductId));
            Assert.Equal("PICKUP", kit.DeliveryModeDescription);
            TransactionItem unavailable = converted.Items[2];
            Assert.Equal("Product 999 (unavailable)", unavailable.ProductName);
            Assert.Equal("[This product is no longer available] Old hat", unavailable.Description);
            Assert.Equal(Utilities.InactiveLinkUrl, unavailable.ProductUrl);
            Assert.Equal("Grey", unavailable.Color);
        }

        /// <summary>
        /// Channel mapper converts the configuration countries and states.
        /// </summary>
        [Fact]
        public void ChannelMapperConvertsTheConfigurationCountriesAndStates()
        {
            // The view is built from the runtime store's own configuration, so these are the
            // values Fill set. For USD the template is expected to be "${0}".
            ChannelConfiguration configuration = new ChannelMapper(Channel.Configuration).ConvertToViewModel(Channel.Runtime.Store.Configuration);
            // The country and state converters are static and take plain data, so no configuration
            // is needed.
            Collection<CountryInfo> countries = ChannelMapper.ConvertToViewModel(new ReadOnlyCollection<CountryRegionInfo>(new[] { new CountryRegionInfo { CountryRegionId = "FRA", ShortName = "France" } }));
            Collection<StateProvinceInfo> states = ChannelMapper.ConvertToViewModel(new[] { new DataModel.StateProvinceInfo { CountryRegionId = "USA", StateId = "WA", StateName = "Washington" } });

            Assert.Equal("USD", configuration.Currency);
            Assert.Equal("GIFT", configuration.GiftCardItemId);
            Assert.Equal("Asia/Tokyo", configuration.TimeZoneInfoId);
            Assert.Equal("${0}", configuration.CurrencyStringTemplate);
            Assert.Equal("FRA France", countries.Select(c => c.CountryCode + " " + c.CountryName).Single());
            Assert.Equal("USA WA Washington", states.Select(s => s.CountryRegionId + " " + s.StateId + " " + s.StateName).Single());
        }

        /// <summary>
        /// Checkout mapper converts gift cards and delivery preferences.
        /// </summary>
        [Fact]
        public void CheckoutMapperConvertsGiftCardsAndDeliveryPreferences()
        {
            // The header preference and the two line preferences are expected to come back one for
            // one and in the same order.
            var preferences = new DataModel.CartDeliveryPreferences { HeaderDeliveryPreferenceTypes = { DataModel.DeliveryPreferenceType.ShipToAddress } };
            preferences.LineDeliveryPreferences.Add(new DataModel.LineDeliveryPreference { LineId = "L1", DeliveryPreferenceTypes = { DataModel.DeliveryPreferenceType.PickupFromStore, DataModel.DeliveryPreferenceType.ElectronicDelivery } });

            GiftCardInformation giftCard = CheckoutMapper.ConvertToViewModel(new DataModel.GiftCard { Id = "G1", Balance = 12.5m, BalanceCurrencyCode = "USD" });
            CartDeliveryPreferences converted = CheckoutMapper.ConvertToViewModel(preferences);

            Assert.Equal("G1", giftCard.GiftCardId);
            // The balance is expected in the machine's current-culture currency format, not the
            // channel's dollar template, so this check holds under any culture.
            Assert.Equal(12.5m.ToString("C", CultureInfo.CurrentCulture), giftCard.BalanceWithCurrency);
            Assert.Equal(DeliveryPreferenceType.ShipToAddress, converted.HeaderDeliveryPreferenceTypes.Single());
            LineDeliveryPreference line = converted.LineDeliveryPreferences.Single();
            Assert.Equal("L1", line.LineId);
            Assert.Equal(new[] { DeliveryPreferenceType.PickupFromStore, DeliveryPreferenceType.ElectronicDelivery }, line.DeliveryPreferenceTypes);
        }

        /// <summary>
        /// Loyalty mapper converts cards and transactions in the channel's time zone.
        /// </summary>
        [Fact]
        public void LoyaltyMapperConvertsCardsAndTransactionsInTheChannelsTimeZone()
        {
            var group = new DataModel.LoyaltyGroup { Name = "Gold club" };
            group.LoyaltyTiers.Add(new DataModel.LoyaltyTier { TierId = "GOLD", TierLevel = 2 });
            group.LoyaltyCardTiers.Add(new DataModel.LoyaltyCardTier { TierId = "GOLD", ValidFrom = newYearUtc, ValidTo = newYearUtc.AddYears(1) });
            // The card is Blocked, and the enum is expected to carry through to the view model
            // unchanged.
            var card = new DataModel.LoyaltyCard { CardNumber = "LC-1", CardTenderType = DataModel.LoyaltyCardTenderType.Blocked, LoyaltyGroups = { group } };
            card.RewardPoints.Add(new DataModel.LoyaltyRewardPoint { RewardPointId = "P", ActivePoints = 40m, IsRedeemable = true });
            // A null reward point entry sits beside the real one. The expected single reward point
            // shows that null entries are dropped.
            card.RewardPoints.Add(null);
            // A negative redemption quantity is expected to pass through as is.
            var transaction = new DataModel.LoyaltyCardTransaction { TransactionId = "T1", EntryDateTime = newYearUtc, ExpirationDate = newYearUtc, EntryType = DataModel.LoyaltyRewardPointEntryType.Redeem, RewardPointAmountQuantity = -5m };

            LoyaltyCard converted = LoyaltyMapper.ConvertToViewModel(new ReadOnlyCollection<DataModel.LoyaltyCard>(new[] { card })).Single();
            // Wrapping the transaction in PagedResult, which copies the items into its read-only
            // Results list, selects the transaction overload of ConvertToViewModel.
            LoyaltyCardTransaction convertedTransaction = LoyaltyMapper.ConvertToViewModel(new PagedResult<DataModel.LoyaltyCardTransaction>(new[] { transaction })).Single();

            Assert.Equal(LoyaltyCardTenderType.Blocked, converted.CardTenderType);
            Assert.Equal("GOLD", converted.LoyaltyGroups.Single().LoyaltyTiers.Single().TierId);
            // The friendly date is expected in zero-padded month/day/four-digit-year form.
            Assert.Equal("01/01/2026", converted.LoyaltyGroups.Single().LoyaltyCardTiers.Single().ValidFromFriendly);
            Assert.Equal(40m, converted.RewardPoints.Single().ActivePoints);
            Assert.Equal(newYearUtc.AddHours(9).ToString(), convertedTransaction.EntryDate);
            Assert.Equal(newYearUtc.AddHours(9).ToShortTimeString(), convertedTransaction.EntryTime);
            Assert.Equal("Redeem", convertedTransaction.EntryTypeFriendly);
            Assert.Equal(-5m, convertedTransaction.RewardPointAmountQuantity);
        }

        /// <summary>
        /// Shopping cart mapper converts delivery options card types and payment cards.
        /// </summary>
        [Fact]
        public void ShoppingCartMapperConvertsDeliveryOptionsCardTypesAndPaymentCards()
        {
            var mapper = new ShoppingCartMapper(Channel.Configuration);
            var lineOptions = new DataModel.SalesLineDeliveryOption { SalesLineId = "L1", DeliveryOptions = { new DataModel.DeliveryOption { Code = "SHIP", Description = "Standard shipping" } } };
            var address = new Address { StreetNumber = "1", Street = "Main St", City = "Springfield", ZipCode = "11111", Country = "USA" };
            var tokenized = new TokenizedPaymentCard { CardToken = "tok", UniqueCardId = "u1", MaskedCardNumber = "****1111", CardType = "Visa", PaymentAddress = address };

            LineDeliveryOption line = mapper.ConvertToViewModel(new[] { lineOptions }).Single();
            // A card type name is expected to serve as both the id and the card type of the view
            // model.
            PaymentCardType cardType = mapper.ConvertToViewModel(new[] { "Visa" }).Single();
            DataModel.PaymentCard card = ShoppingCartMapper.ConvertToDataModel(new Payment { CardNumber = "4111", CardType = "Visa", NameOnCard = "Ann Lee", ExpirationYear = 2030, PaymentAddress = address });
            // The second argument is the service account id. It is expected to land in the token
            // info beside the token, the unique id and the masked number.
            DataModel.TokenizedPaymentCard tokenizedCard = ShoppingCartMapper.ConvertToDataModel(tokenized, "account-1");

            Assert.Equal("L1", line.LineId);
            Assert.Equal("SHIP Standard shipping", line.DeliveryOptions.Select(o => o.Id + " " + o.Description).Single());
            Assert.Equal("Visa Visa", cardType.Id + " " + cardType.CardType);
            // Address1 is expected to be StreetNumber and Street joined by a space, giving "1 Main
            // St".
            Assert.Equal("1 Main St", card.Address1);
            Assert.Equal("4111 Visa Ann Lee 2030", card.CardNumber + " " + card.CardTypes + " " + card.NameOnCard + " " + card.ExpirationYear);
            Assert.Equal("tok u1 ****1111 account-1", tokenizedCard.CardTokenInfo.CardToken + " " + tokenizedCard.CardTokenInfo.UniqueCardId + " " + tokenizedCard.CardTokenInfo.MaskedCardNumber + " " + tokenizedCard.CardTokenInfo.ServiceAccountId);
        }

        /// <summary>
        /// Shopping cart mapper makes tender lines with the channel's tender types.
        /// </summary>
        [Fact]
        public void ShoppingCartMapperMakesTenderLinesWithTheChannelsTenderTypes()
        {
            // Each tender line fills a different kind of payment: a card, a gift card and a
            // loyalty card.
            var lines = new[]
            {
                new TenderDataLine { PaymentCard = new Payment { CardNumber = "4111", CardType = "Visa", PaymentAddress = new Address() } },
                new TenderDataLine { GiftCardId = "G1", Amount = 10m },
                new TenderDataLine { LoyaltyCardId = "LC-OK", Amount = 5m }
            };

            // Each line is matched to the channel's tender type by operation: PayCard gives CARD,
            // PayGiftCertificate gives GC and PayLoyalty gives LOY.
            var tenderLines = new ShoppingCartMapper(Channel.Configuration).ConvertToDataModel(lines);

            // The card line sets no Amount, so its entry ends after the card type. The other two
            // lines print their amounts as 10 and 5.
            Assert.Equal(new[] { "CARD Visa", "GC G1 10", "LOY LC-OK 5" }, tenderLines.Select(t => t.TenderTypeId + " " + (t.CardTypeId ?? t.GiftCardId ?? t.LoyaltyCardId) + (t.Amount == 0 ? string.Empty : " " + t.Amount)));
            // Every tender line is expected to carry the channel's USD currency.
            Assert.All(tenderLines, t => Assert.Equal("USD", t.Currency));
        }

        /// <summary>
        /// Shopping cart mapper refuses a missing or ambiguous tender type and a token without service account.
        /// </summary>
        [Fact]
        public void ShoppingCartMapperRefusesAMissingOrAmbiguousTenderTypeAndATokenWithoutServiceAccount()
        {
            var mapper = new ShoppingCartMapper(Channel.Configuration);
            // This is the shared store list itself, so the edits below change what every mapper
            // sees until they are undone.
            var tenderTypes = Channel.Runtime.Store.TenderTypes;
            DataModel.TenderType giftCardType = tenderTypes.Single(t => t.TenderTypeId == "GC");
            // Adding a second PayCard type gives the card lookup two candidates, and removing GC
            // leaves gift cards with none. Both cases are expected to fail with the same error id.
            var extraCardType = new DataModel.TenderType { TenderTypeId = "CARD2", OperationId = (int)DataModel.RetailOperation.PayCard };
            tenderTypes.Remove(giftCardType);
            tenderTypes.Add(extraCardType);
            try
            {
                var missing = Assert.Throws<ConfigurationException>(() => mapper.ConvertToDataModel(new[] { new TenderDataLine { GiftCardId = "G1" } }));
                var ambiguous = Assert.Throws<ConfigurationException>(() => mapper.ConvertToDataModel(new[] { new TenderDataLine { PaymentCard = new Payment { PaymentAddress = new Address() } } }));

                Assert.Equal(ConfigurationErrors.UnableToFindTenderTypeConfig, missing.ErrorResourceId);
                Assert.Equal(ConfigurationErrors.UnableToFindTenderTypeConfig, ambiguous.ErrorResourceId);
            }
            finally
            {
                // Restoring in finally keeps the tender types intact for the other tests even when
                // an assertion fails. GC comes back at the end of the list rather than in its
                // first place.
                tenderTypes.Remove(extraCardType);
                tenderTypes.Add(giftCardType);
            }

            // The tests' App.config sets no StoreFront_PaymentConnectorServiceAccountId.
            var token = Assert.Throws<ConfigurationException>(() => mapper.ConvertToDataModel(new[] { new TenderDataLine { TokenizedPaymentCard = new TokenizedPaymentCard { PaymentAddress = new Address() } } }));
            // This runs after the restore, so the tender types are back as Fill set them.
            Assert.Equal(DataValidationErrors.ObjectNotFound, token.ErrorResourceId);
        }
    }
}
