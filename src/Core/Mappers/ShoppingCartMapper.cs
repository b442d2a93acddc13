namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Shopping cart mapper.
    /// </summary>
    public class ShoppingCartMapper
    {
        private const string ItemDescriptionProperty = "ITEMDESCRIPTION";
        private const string ItemNameProperty = "ITEMNAME";

        private IConfiguration configurationValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShoppingCartMapper" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public ShoppingCartMapper(IConfiguration configuration)
        {
            // The configuration provides the culture used for every currency string this mapper
            // produces.
            configurationValue = configuration;
        }

        /// <summary>
        /// Converts shopping cart datamodel to view model.
        /// </summary>
        /// <param name="shoppingCart">The shopping cart.</param>
        /// <param name="dataLevel">The required data level.</param>
        /// <param name="productValidator">Product validator to validate product details.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>
        /// Shopping Cart View Model object.
        /// </returns>
        internal Models.ShoppingCart ConvertToViewModel(DataModel.Cart shoppingCart, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // A null cart maps to a null view model rather than an empty one.
            if (shoppingCart == null)
            {
                return null;
            }

            if (!string.IsNullOrWhiteSpace(shoppingCart.CustomerId))
            {
                CustomerManager customerManager = CustomerManager.Create(CrtUtilities.GetCommerceRuntime());
                customerManager.GetCustomer(shoppingCart.CustomerId);
            }

            Models.ShoppingCart shoppingCartModel = new Models.ShoppingCart();
            shoppingCartModel.CartId = shoppingCart.Id.ToString();
            
            shoppingCartModel.TotalAmount = shoppingCart.TotalAmount;
            shoppingCartModel.TotalAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.TotalAmount, this.configurationValue.GetCurrentCulture());
            // A missing modification time falls back to the current UTC time.
            // DateTimeOffset.DateTime keeps the clock time at the stored offset, not UTC.
            shoppingCartModel.LastModifiedDate = shoppingCart.ModifiedDateTime.HasValue ? shoppingCart.ModifiedDateTime.Value.DateTime : DateTime.UtcNow;

            // If the caller has requested a detailed shopping cart, then add the remaining fields.
            if (dataLevel >= ShoppingCartDataLevel.Detailed)
            {
                shoppingCartModel.DiscountAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.DiscountAmount, this.configurationValue.GetCurrentCulture());
                shoppingCartModel.DiscountAmount = shoppingCart.DiscountAmount;
                shoppingCartModel.ChargeAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.ChargeAmount, this.configurationValue.GetCurrentCulture());
                shoppingCartModel.SubtotalWithCurrency = Utilities.ToCurrencyString(shoppingCart.SubtotalAmount, this.configurationValue.GetCurrentCulture());
                shoppingCartModel.DeliveryModeId = shoppingCart.DeliveryMode;
                shoppingCartModel.ShippingAddress = AddressMapper.ConvertToViewModel(shoppingCart.ShippingAddress);
                shoppingCartModel.CartType = shoppingCart.CartType;
                shoppingCartModel.Name = shoppingCart.Name;
                shoppingCartModel.LoyaltyCardId = shoppingCart.LoyaltyCardId;
                shoppingCartModel.TaxAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.TaxAmount, this.configurationValue.GetCurrentCulture());
                
                // A null DiscountCodes collection leaves the model's discount code list empty.
                if (shoppingCart.DiscountCodes != null)
                {
                    foreach (string discountCode in shoppingCart.DiscountCodes)
                    {
                        shoppingCartModel.DiscountCodes.Add(discountCode);
                    }
                }
            }

            // If the caller has requested data with the highest available detail
            if (dataLevel == ShoppingCartDataLevel.All)
            {
                foreach (string promotionLine in shoppingCart.PromotionLines)
                {
                    shoppingCartModel.PromotionLines.Add(promotionLine);
                }
            }

            // Lines are mapped at every data level. A null CartLines gives null here, so Items
            // stays empty.
            Collection<TransactionItem> transactionItems = ConvertToViewModel(shoppingCart.CartLines, dataLevel, productValidator, searchEngine);
            if (transactionItems != null)
            {
                foreach (TransactionItem transactionItem in transactionItems)
                {
                    shoppingCartModel.Items.Add(transactionItem);
                }
            }

            return shoppingCartModel;
        }

        /// <summary>
        /// Converts shopping cart datamodel to view model.
        /// </summary>
        /// <param name="deliveryOptions">The list of delivery options to convert.</param>
        /// <returns>
        /// Delivery Option collection.
        /// </returns>
        internal Collection<DeliveryOption> ConvertToViewModel(IEnumerable<DataModel.DeliveryOption> deliveryOptions)
        {
            Collection<DeliveryOption> deliveryOptionCollection = new Collection<DeliveryOption>();

            foreach (var deliveryOption in deliveryOptions)
            {
                // A new mapper with the same configuration is used, so the result matches calling
                // the overload on this instance.
                deliveryOptionCollection.Add(new ShoppingCartMapper(this.configurationValue).ConvertToViewModel(deliveryOption));
            }

            return deliveryOptionCollection;
        }

        /// <summary>
        /// Converts shopping cart datamodel to view model.
        /// </summary>
        /// <param name="deliveryOption">The <see cref="DataModel.DeliveryOption" /> object to convert.</param>
        /// <returns>
        /// Delivery Option View Model object.
        /// </returns>
        internal DeliveryOption ConvertToViewModel(DataModel.DeliveryOption deliveryOption)
        {
            // The delivery option's Code becomes the view model Id.
            return new DeliveryOption()
            {
                Id = deliveryOption.Code,
                Description = deliveryOption.Description
            };
        }

        /// <summary>
        /// Converts the cart lines to view model.
        /// </summary>
        /// <param name="cartLines">The cart lines to convert.</param>
        /// <param name="dataLevel">The required data level.</param>
        /// <param name="productValidator">Product validator to validate product details.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>
        /// Collection of Transaction Items.
        /// </returns>
        internal Collection<TransactionItem> ConvertToViewModel(IEnumerable<DataModel.CartLine> cartLines, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // Null input gives null, not an empty collection. The cart-level caller checks for
            // this.
            if (cartLines == null)
            {
                return null;
            }

            Collection<TransactionItem> transactionItems = new Collection<TransactionItem>();
            
            // Fetch only two properties namely - searchEngine.ImageSearchPropertyName and searchEngine.PathSearchPropertyName
            IDictionary<long, IDictionary<string, object>> fetchedImageUrlPairs = searchEngine.GetListingsProperties(false, cartLines.Select(cl => cl.ProductId), new string[] { searchEngine.ImageSearchPropertyName, searchEngine.PathSearchPropertyName });

            // TryGetValue resets properties to null when a product id has no entry, so one line's
            // image and URL never carry over to the next line.
            IDictionary<string, object> properties;

            foreach (DataModel.CartLine cartLine in cartLines)
            {
                fetchedImageUrlPairs.TryGetValue(cartLine.ProductId, out properties);
                transactionItems.Add(this.ConvertToViewModel(cartLine, dataLevel, properties, productValidator, searchEngine));
            }

            return transactionItems;
        }

        /// <summary>
        /// Converts cart line datamodel to view model.
        /// </summary>
        /// <param name="cartLine">The cart line to convert.</param>
        /// <param name="dataLevel">The required data level.</param>
        /// <param name="properties">The image information dictionary for the cart lines.</param>
        /// <param name="productValidator">The product Validator.</param>
        /// <param name="searchEngine">Search engine.</param>
        /// <returns>
        /// Transaction Item View Model object.
        /// </returns>
        internal TransactionItem ConvertToViewModel(DataModel.CartLine cartLine, ShoppingCartDataLevel dataLevel, IDictionary<string, object> properties, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (cartLine == null)
            {
                return null;
            }

            TransactionItem transactionItemModel = new TransactionItem();
            transactionItemModel.LineId = cartLine.LineId;
            transactionItemModel.ItemId = cartLine.LineData.ItemId;
            transactionItemModel.VariantInventoryDimensionId = cartLine.LineData.InventoryDimensionId;
            transactionItemModel.ProductId = cartLine.LineData.ProductId;
            transactionItemModel.ProductDetails = (string)cartLine.LineData["ProductDetails"];
            // The cast to int drops any fractional part of the quantity, e.g. 2.5 becomes 2.
            transactionItemModel.Quantity = (int)cartLine.LineData.Quantity;
            // Net amount is the line total minus the exclusive tax, e.g. TotalAmount 110 and
            // TaxAmountExclusive 10 give 100.
            transactionItemModel.NetAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.TotalAmount - cartLine.LineData.TaxAmountExclusive, this.configurationValue.GetCurrentCulture());
            transactionItemModel.Comment = cartLine.Comment;
            // These defaults give every item a non-null image and a URL even when the search
            // returned nothing for the product.
            transactionItemModel.Image = new ImageInfo();
            transactionItemModel.ProductUrl = Utilities.InactiveLinkUrl;

            if (properties != null)
            {
                object imageInfoAsObject;
                
                if (properties.TryGetValue(searchEngine.ImageSearchPropertyName, out imageInfoAsObject))
                {
                    transactionItemModel.Image = (ImageInfo)imageInfoAsObject;
                }

                object productUrlAsObject;
               
                if (properties.TryGetValue(searchEngine.PathSearchPropertyName, out productUrlAsObject))
                {
                    transactionItemModel.ProductUrl = (string)productUrlAsObject;
                }
            }

            // If the caller has requested a detailed line, then add the remaining fields.
            if (dataLevel >= ShoppingCartDataLevel.Detailed)
            {
                transactionItemModel.TaxAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.TaxAmount, this.configurationValue.GetCurrentCulture());
                transactionItemModel.DiscountAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.DiscountAmount, this.configurationValue.GetCurrentCulture());
                transactionItemModel.DiscountAmount = cartLine.LineData.DiscountAmount;
                // Offer names are joined with commas, e.g. offers "A" and "B" give "A,B". No
                // discount lines gives an empty string.
                transactionItemModel.OfferNames = string.Join(",", cartLine.LineData.DiscountLines.Select(dl => dl.OfferName));
                transactionItemModel.PriceWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.Price, configurationValue.GetCurrentCulture());
                transactionItemModel.DeliveryModeId = cartLine.LineData.DeliveryMode;
                transactionItemModel.ElectronicDeliveryEmail = cartLine.LineData.ElectronicDeliveryEmail;
                transactionItemModel.ShippingAddress = AddressMapper.ConvertToViewModel(cartLine.LineData.ShippingAddress);
            }

            // If the caller has requested data with the highest available detail
            if (dataLevel == ShoppingCartDataLevel.All)
            {
                foreach (string promotionLine in cartLine.PromotionLines)
                {
                    transactionItemModel.PromotionLines.Add(promotionLine);
                }
            }

            // Validation runs at every data level and after mapping, so a rejected ProductDetails
            // value fails the whole conversion, not just this line.
            productValidator.ValidateProductDetails(transactionItemModel.ProductDetails);

            return transactionItemModel;
        }

        /// <summary>
        /// Get a list of minimal Listings from the given shopping cart.
        /// </summary>
        /// <param name="shoppingCart">Shopping cart instance.</param>
        /// <returns>Collection of Listings.</returns>
        internal ICollection<Listing> GetListingsFromCart(DataModel.Cart shoppingCart)
        {
            if (shoppingCart == null)
            {
                throw new ArgumentNullException("shopping cart");
            }

            ICollection<Listing> listings = new Collection<Listing>();
            IList<DataModel.CartLine> cartLines = shoppingCart.CartLines;
            foreach (DataModel.CartLine cartLine in cartLines)
            {
                Listing listing = new Listing();
                listing.ListingId = cartLine.ProductId;
                listing.ProductDetails = (string)cartLine.LineData["ProductDetails"];
                // The cast to int drops any fractional part, e.g. 1.75 becomes 1.
                listing.Quantity = (int)cartLine.Quantity;
                listing.Comment = cartLine.Comment;
                if (cartLine.IsGiftCardLine)
                {
                    // For gift card lines the price carries the amount chosen by the customer.
                    // SetCartLineGiftCardProperties writes it the same way, so the value
                    // round-trips.
                    listing.GiftCardAmount = cartLine.Price;
                }

                listings.Add(listing);
            }

            return listings;
        }

        /// <summary>
        /// Gets the cart lines from a collection of listings.
        /// </summary>
        /// <param name="listings">A collection of listings. Each listing indicates an item the customer has added to their shopping cart.</param>
        /// <param name="productValidator">Product validator to validate product details.</param>
        /// <returns>Collection of cart lines.</returns>
        internal Collection<DataModel.CartLine> GetCartLinesFromListing(IEnumerable<Listing> listings, IProductValidator productValidator)
        {
            if (listings == null)
            {
                return null;
            }

            // Listings are grouped by ListingId so each distinct product is searched once.
            // Repeated ids are kept as separate entries, and each entry still becomes its own cart
            // line.
            IDictionary<long, Collection<Listing>> recordIdToListingsDictionary = new Dictionary<long, Collection<Listing>>();
            Collection<Listing> inputlistings;
            foreach (Listing listing in listings)
            {
                // Quantity must be 1 or more. The check runs over every listing before any runtime
                // call, so one bad listing fails the whole call and no lines are produced.
                if (listing.Quantity <= 0)
                {
                    // Quantity for a listing cannot be zero or negative.
                    string errorMessage = string.Format("The quantity of a listing cannot be negative - Listing {0} Quantity {1}", listing.ListingId, listing.Quantity);
                    throw new DataValidationException(DataValidationErrors.InvalidQuantity, errorMessage);
                }

                long listingId = listing.ListingId;
                if (recordIdToListingsDictionary.TryGetValue(listingId, out inputlistings))
                {
                    // Listing is already there in one of the lines. Add a record to the collection with same key
                    inputlistings.Add(listing);
                    continue;
                }
                else
                {
                    recordIdToListingsDictionary.Add(listingId, new Collection<Listing>(new List<Listing> { listing }));
                }
            }

            Collection<DataModel.CartLine> cartLines = new Collection<DataModel.CartLine>();
            // The gift card item id comes from the channel configuration. It is read once and
            // compared against every product.
            ChannelManager channelManager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
            string storeDefinedGiftCardItemId = channelManager.GetChannelConfiguration().GiftCardItemId;
            // Only ids that the product search returns produce cart lines. A listing id that
            // matches neither a returned non-master product nor one of a returned master's indexed
            // variants is dropped without an error.
            IEnumerable<DataModel.Product> products = this.GetProducts(recordIdToListingsDictionary.Keys);
            foreach (DataModel.Product product in products)
            {
                if (!product.IsMasterProduct)
                {
                    if (recordIdToListingsDictionary.TryGetValue(product.RecordId, out inputlistings) && (inputlistings != null) && inputlistings.Any())
                    {
                        foreach (Listing inputListing in inputlistings)
                        {
                            productValidator.ValidateProductDetails(inputListing.ProductDetails);
                            DataModel.CartLine cartLine = new DataModel.CartLine();
                            cartLine.LineData = this.GetCartItemFromProductListing(product, inputListing);
                            // The item id is compared with the channel's gift card item id
                            // ignoring case and culture, so a difference in casing still marks the
                            // line as a gift card.
                            if (string.Equals(product.ItemId, storeDefinedGiftCardItemId, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // If product is gift card, set required properties in the cart line
                                SetCartLineGiftCardProperties(cartLine, inputListing.GiftCardAmount);
                            }

                            cartLines.Add(cartLine);
                        }
                    }
                }
                else
                {
                    // IndexedVariants is keyed by variant record id. The same key is used below to
                    // fetch the variant for each requested id.
                    List<long> variantIds = new List<long>(product.CompositionInformation.VariantInformation.IndexedVariants.Keys);
                    // A master product yields lines only for the variant ids that were requested.
                    // Intersect also removes repeats, so each variant's listings are processed
                    // once.
                    IEnumerable<long> intersectedProductIdentifierKeys = recordIdToListingsDictionary.Keys.Intersect(variantIds);

                    foreach (long productRecordId in intersectedProductIdentifierKeys)
                    {
                        if (recordIdToListingsDictionary.TryGetValue(productRecordId, out inputlistings) && (inputlistings != null) && inputlistings.Any())
                        {
                            foreach (Listing inputListing in inputlistings)
                            {
                                productValidator.ValidateProductDetails(inputListing.ProductDetails);
                                DataModel.CartLine cartLine = new DataModel.CartLine();
                                // The variant, not the master, supplies ItemId,
                                // InventoryDimensionId and ProductId for the line.
                                cartLine.LineData = this.GetCartItemFromProductListing(product.CompositionInformation.VariantInformation.IndexedVariants[productRecordId], inputListing);
                                // The gift card check uses the master product's ItemId, not the
                                // variant's, so every variant of a gift card master is treated as
                                // a gift card line.
                                if (string.Equals(product.ItemId, storeDefinedGiftCardItemId, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // If product is gift card, set required properties in the cart line
                                    SetCartLineGiftCardProperties(cartLine, inputListing.GiftCardAmount);
                                }

                                cartLines.Add(cartLine);
                            }
                        }
                    }
                }
            }

            return cartLines;
        }

        /// <summary>
        /// Gets a list of products (top level and all its variants recursively) from a given product record id.
        /// </summary>
        /// <param name="productIds">the product record identifiers.</param>
        /// <returns>
        /// The collection of products.
        /// </returns>
        public IEnumerable<DataModel.Product> GetProducts(IEnumerable<long> productIds)
        {
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            ChannelManager channelManager = ChannelManager.Create(runtime);
            // The search is limited to the current channel, so products not in that channel return
            // no result.
            long currentChannelId = channelManager.GetCurrentChannelId();

            ProductManager productManager = ProductManager.Create(runtime);
            DataModel.ProductSearchCriteria criteria = new DataModel.ProductSearchCriteria(currentChannelId);
            criteria.Ids = productIds.ToList();
            // This requests the enum's default data level for the search.
            criteria.DataLevel = default(DataModel.CommerceEntityDataLevel);

            return productManager.SearchProducts(criteria, new DataModel.QueryResultSettings()).Results;
        }

        internal void SetCartLineGiftCardProperties(DataModel.CartLine cartLine, decimal giftCardAmount)
        {
            // The gift card price is the amount from the listing, not a catalog price.
            cartLine.Price = giftCardAmount;
            cartLine.IsGiftCardLine = true;
        }

        /// <summary>
        /// Gets the cart line from parent product and product listing.
        /// </summary>
        /// <param name="product">The <see cref="DataModel.Product" /> object to convert.</param>
        /// <param name="listing">The listing.</param>
        /// <returns>CartLine object.</returns>
        internal DataModel.CartLineData GetCartItemFromProductListing(DataModel.Product product, Listing listing)
        {
            // A null product gives null LineData for the cart line.
            if (product == null)
            {
                return null;
            }

            DataModel.CartLineData cartLine = new DataModel.CartLineData();
            cartLine.ItemId = product.ItemId;
            // A non-variant product has no inventory dimension, so an empty string is used. The
            // variant overload copies the variant's own id.
            cartLine.InventoryDimensionId = string.Empty;
            cartLine.ProductId = product.RecordId;
            cartLine.Quantity = listing.Quantity;
            cartLine.Comment = listing.Comment;
            
            // The "ProductDetails" key must match the key that ConvertToViewModel and
            // GetListingsFromCart read back from LineData.
            cartLine["ProductDetails"] = listing.ProductDetails;
            return cartLine;
        }

        /// <summary>
        /// Gets the cart line from product variant and product listing.
        /// </summary>
        /// <param name="productVariant">The product variant.</param>
        /// <param name="listing">The listing.</param>
        /// <returns>CartLine object.</returns>
        internal DataModel.CartLineData GetCartItemFromProductListing(DataModel.ProductVariant productVariant, Listing listing)
        {
            if (productVariant == null)
            {
                return null;
            }

            DataModel.CartLineData cartLine = new DataModel.CartLineData();
            cartLine.ItemId = productVariant.ItemId;
            cartLine.InventoryDimensionId = productVariant.InventoryDimensionId;
            // The line points at the distinct variant id, so it refers to the variant and not to
            // its master product.
            cartLine.ProductId = productVariant.DistinctProductVariantId;
            cartLine.Quantity = listing.Quantity;
            cartLine.Comment = listing.Comment;

            cartLine["ProductDetails"] = listing.ProductDetails;
            return cartLine;
        }

        /// <summary>
        /// Converts the line delivery option data to view model.
        /// </summary>
        /// <param name="salesLineDeliveryOptions">The sales line delivery options.</param>
        /// <returns>
        /// A collection of line delivery option view models.
        /// </returns>
        internal Collection<LineDeliveryOption> ConvertToViewModel(IEnumerable<DataModel.SalesLineDeliveryOption> salesLineDeliveryOptions)
        {
            var lineDeliveryOptions = new Collection<LineDeliveryOption>();
            LineDeliveryOption currentLineDeliveryOption;

            foreach (var salesLineDeliveryOption in salesLineDeliveryOptions)
            {
                // Each sales line id is paired with its own converted set of delivery options.
                currentLineDeliveryOption = new LineDeliveryOption(salesLineDeliveryOption.SalesLineId, new ShoppingCartMapper(this.configurationValue).ConvertToViewModel(salesLineDeliveryOption.DeliveryOptions));
                lineDeliveryOptions.Add(currentLineDeliveryOption);
            }

            return lineDeliveryOptions;
        }

        /// <summary>
        /// Converts the payment card types to view model.
        /// </summary>
        /// <param name="cardTypes">The collection of card types as define in the Retail channel.</param>
        /// <returns>
        /// A collection of payment card types.
        /// </returns>
        internal Collection<PaymentCardType> ConvertToViewModel(IEnumerable<string> cardTypes)
        {
            var paymentCardTypes = new Collection<PaymentCardType>();
            foreach (var cardType in cardTypes)
            {
                // The channel's card type string serves as both the id and the display type.
                paymentCardTypes.Add(new PaymentCardType()
                {
                    Id = cardType,
                    CardType = cardType
                });
            }

            return paymentCardTypes;
        }

        /// <summary>
        /// Convert the view model payment card details to data model payment card details.
        /// </summary>
        /// <param name="payment">The view model payment card details.</param>
        /// <returns>The data model payment card details.</returns>
        internal static DataModel.PaymentCard ConvertToDataModel(Payment payment)
        {
            var paymentCard = new DataModel.PaymentCard()
            {
                Address1 = string.Format(CultureInfo.CurrentCulture, "{0} {1}", payment.PaymentAddress.StreetNumber, payment.PaymentAddress.Street),
                City = payment.PaymentAddress.City,
                Zip = payment.PaymentAddress.ZipCode,
                Country = payment.PaymentAddress.Country,
                CardNumber = payment.CardNumber,
                CardTypes = payment.CardType,
                CCID = payment.CCID,
                ExpirationMonth = payment.ExpirationMonth,
                ExpirationYear = payment.ExpirationYear,
                NameOnCard = payment.NameOnCard,
            };

            return paymentCard;
        }

        /// <summary>
        /// Convert the view model tokenized payment card details to data model tokenized payment card details.
        /// </summary>
        /// <param name="tokenizedPaymentCard">The view model tokenized payment card details.</param>
        /// <param name="paymentConnectorServiceAccountId">Service account unique identifier.</param>
        /// <returns>The data model tokenized payment card details.</returns>
        internal static DataModel.TokenizedPaymentCard ConvertToDataModel(TokenizedPaymentCard tokenizedPaymentCard, string paymentConnectorServiceAccountId)
        {
            var dmTokenizedPaymentCard = new DataModel.TokenizedPaymentCard()
            {
                Address1 = string.Format(CultureInfo.CurrentCulture, "{0} {1}", tokenizedPaymentCard.PaymentAddress.StreetNumber, tokenizedPaymentCard.PaymentAddress.Street),
                City = tokenizedPaymentCard.PaymentAddress.City,
                Zip = tokenizedPaymentCard.PaymentAddress.ZipCode,
                Country = tokenizedPaymentCard.PaymentAddress.Country,
                CardTypes = tokenizedPaymentCard.CardType,
                ExpirationMonth = tokenizedPaymentCard.ExpirationMonth,
                ExpirationYear = tokenizedPaymentCard.ExpirationYear,
                NameOnCard = tokenizedPaymentCard.NameOnCard,
                CardTokenInfo = new DataModel.CardTokenInfo
                {
                    MaskedCardNumber = tokenizedPaymentCard.MaskedCardNumber,
                    UniqueCardId = tokenizedPaymentCard.UniqueCardId,
                    CardToken = tokenizedPaymentCard.CardToken,
                    ServiceAccountId = paymentConnectorServiceAccountId
                }
            };

            return dmTokenizedPaymentCard;
        }

        /// <summary>
        /// Converts the tender data lines to data model.
        /// </summary>
        /// <param name="tenderDataLines">The tender data lines passed from client.</param>
        /// <returns>CartTenderLine list.</returns>
        internal List<DataModel.CartTenderLine> ConvertToDataModel(IEnumerable<TenderDataLine> tenderDataLines)
        {
            var channelManager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
            var currency = channelManager.GetChannelConfiguration().Currency;
            var tenderTypes = channelManager.GetChannelTenderTypes(new DataModel.QueryResultSettings()).Results;

            // These queries are lazy and are evaluated again on each Any, Skip and Single call
            // over the same tender type results.
            var cardTenderTypes = tenderTypes.Where(t => t.OperationId == (int)DataModel.RetailOperation.PayCard);
            var giftCardTenderTypes = tenderTypes.Where(t => t.OperationId == (int)DataModel.RetailOperation.PayGiftCertificate);
            var loyaltyCardTenderTypes = tenderTypes.Where(t => t.OperationId == (int)DataModel.RetailOperation.PayLoyalty);

            // If we're paying with a credit card, we need to set the Tender Type Id by looking up for Pay Card operation as it is a configurable setting
            bool hasPaymentCards = tenderDataLines.Any(t => t.PaymentCard != null || t.TokenizedPaymentCard != null);
            bool hasGiftCards = tenderDataLines.Any(t => !string.IsNullOrEmpty(t.GiftCardId));
            bool hasLoyaltyCards = tenderDataLines.Any(t => !string.IsNullOrEmpty(t.LoyaltyCardId));

            string cardTenderTypeId = null;
            string giftCardTenderTypeId = null;
            string loyaltyCardTenderTypeId = null;

            if (hasPaymentCards)
            {
                // Exactly one tender type must be configured per operation. Skip(1).Any() detects
                // a second match, which lets Single() below succeed.
                if (!cardTenderTypes.Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Operation id for credit card tender type not found");
                }
                else if (cardTenderTypes.Skip(1).Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Multiple operation id for tender type credit card exists");
                }

                cardTenderTypeId = cardTenderTypes.Single().TenderTypeId;
            }

            if (hasGiftCards)
            {
                if (!giftCardTenderTypes.Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Operation id for gift card tender type not found");
                }
                else if (giftCardTenderTypes.Skip(1).Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Multiple operation id for tender type gift card exists");
                }

                giftCardTenderTypeId = giftCardTenderTypes.Single().TenderTypeId;
            }

            if (hasLoyaltyCards)
            {
                if (!loyaltyCardTenderTypes.Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Operation id for loyalty card tender type not found");
                }
                else if (loyaltyCardTenderTypes.Skip(1).Any())
                {
                    throw new ConfigurationException(ConfigurationErrors.UnableToFindTenderTypeConfig, "Multiple operation id for tender type loyalty card exists");
                }

                loyaltyCardTenderTypeId = loyaltyCardTenderTypes.Single().TenderTypeId;
            }

            var cartTenderLines = new List<DataModel.CartTenderLine>();

            DataModel.CartTenderLine paymentCardTenderLine;
            // Each line is classified by the first match in this order: payment card, tokenized
            // card, gift card, loyalty card. Only gift card and loyalty lines copy Amount here.
            foreach (var tenderDataLine in tenderDataLines)
            {
                paymentCardTenderLine = new DataModel.CartTenderLine();
                paymentCardTenderLine.Currency = currency;
                if (tenderDataLine.PaymentCard != null)
                {
                    paymentCardTenderLine.TenderTypeId = cardTenderTypeId;
                    paymentCardTenderLine.PaymentCard = ConvertToDataModel(tenderDataLine.PaymentCard);
                    // The card type id on the tender line is copied from the converted card, so
                    // both always hold the same value.
                    paymentCardTenderLine.CardTypeId = paymentCardTenderLine.PaymentCard.CardTypes;
                }
                else if (tenderDataLine.TokenizedPaymentCard != null)
                {
                    paymentCardTenderLine.TenderTypeId = cardTenderTypeId;
                    
                    var paymentConnectorServiceAccountId = Utilities.GetPaymentConnectorServiceAccountId();
                    // The service account id is read again for every tokenized line, and a null,
                    // empty or whitespace value stops the whole conversion.
                    if (string.IsNullOrWhiteSpace(paymentConnectorServiceAccountId))
                    {
                        string message = "A non-empty payment service account identifier that was used to create the credit card token must be specified for payment processing to proceed.";
                        throw new ConfigurationException(DataValidationErrors.ObjectNotFound, message);
                    }

                    paymentCardTenderLine.TokenizedPaymentCard = ConvertToDataModel(tenderDataLine.TokenizedPaymentCard, paymentConnectorServiceAccountId);
                    paymentCardTenderLine.CardTypeId = paymentCardTenderLine.TokenizedPaymentCard.CardTypes;
                }
                else if (!string.IsNullOrEmpty(tenderDataLine.GiftCardId))
                {
                    paymentCardTenderLine.Amount = tenderDataLine.Amount;
                    paymentCardTenderLine.TenderTypeId = giftCardTenderTypeId;
                    paymentCardTenderLine.GiftCardId = tenderDataLine.GiftCardId;
                }
                else if (!string.IsNullOrEmpty(tenderDataLine.LoyaltyCardId))
                {
                    paymentCardTenderLine.Amount = tenderDataLine.Amount;
                    paymentCardTenderLine.TenderTypeId = loyaltyCardTenderTypeId;
                    paymentCardTenderLine.LoyaltyCardId = tenderDataLine.LoyaltyCardId;
                }

                // A line that matches none of the four kinds is still added, with only Currency
                // set.
                cartTenderLines.Add(paymentCardTenderLine);
            }

            return cartTenderLines;
        }

        /// <summary>
        /// Converts the kit line datalevel to view model.
        /// </summary>
        /// <param name="kitLine">The Kit line data.</param>
        /// <returns>
        /// A Kit line product property object.
        /// </returns>
        internal DataModel.KitLineProductProperty ConvertToDataModel(KitLine kitLine)
        {
            if (kitLine == null)
            {
                return null;
            }

            return new DataModel.KitLineProductProperty()
            {
                KitLineIdentifier = kitLine.LineId,
                ProductId = kitLine.ProductId,
            };
        }

        /// <summary>
        /// Converts the kit line collection to view models.
        /// </summary>
        /// <param name="kitLines">The kit lines to convert.</param>
        /// <returns>
        /// A collection of Kit line product property.
        /// </returns>
        internal Collection<DataModel.KitLineProductProperty> ConvertToDataModel(IEnumerable<KitLine> kitLines)
        {
            var kitLineProductProperties = new Collection<DataModel.KitLineProductProperty>();
            // A null input gives an empty collection rather than null.
            if (kitLines != null)
            {
                DataModel.KitLineProductProperty kitLineProperty;
                foreach (KitLine kitLine in kitLines)
                {
                    // A null kit line converts to null, and that null is still added to the
                    // collection.
                    kitLineProperty = this.ConvertToDataModel(kitLine);
                    kitLineProductProperties.Add(kitLineProperty);
                }
            }

            return kitLineProductProperties;
        }
    }
}
