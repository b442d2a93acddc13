namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using System.Linq;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Diagnostics;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers;

    /// <summary>
    /// The shopping cart controller.
    /// </summary>
    public class ShoppingCartController : ControllerBase
    {
        private const string PropertyKeyImage = "Image";
        /// <summary>
        /// Key in the application settings read by HasCartExpired. Its value must parse as an
        /// integer number of days.
        /// </summary>
        private const string ShoppingCartExpiryTermPropertyName = "StoreFront_ShoppingCartExpiryTerm";

        /// <summary>
        /// Object to serve as the pricing controller value lock.
        /// </summary>
        private static object pricingSyncRoot = new object();

        /// <summary>
        /// Object to serve as the online store product availability controller value lock.
        /// </summary>
        private static object storeProductAvailabilitySyncRoot = new object();

        /// <summary>
        /// Object to serve as the loyalty controller value lock.
        /// </summary>
        private static object loyaltySyncRoot = new object();

        /// <summary>
        /// Holds a pricing controller.
        /// </summary>
        private PricingController pricingControllerValue;

        /// <summary>
        /// Holds the online store product availability controller.
        /// </summary>
        private StoreProductAvailabilityController storeProductAvailabilityControllerValue;

        /// <summary>
        /// Holds a loyalty controller.
        /// </summary>
        private LoyaltyController loyaltyControllerValue;

        /// <summary>
        /// Gets shopping cart data from CRT for anonymous and registered users.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The shopping cart.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="shoppingCartId" /> is null.</exception>
        public virtual Models.ShoppingCart GetShoppingCart(string shoppingCartId, string customerId, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // Whitespace-only ids are rejected the same way as null.
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            // Read with every calculation mode, so the returned cart is recalculated on each read.
            Cart cart = orderManager.GetCart(shoppingCartId, customerId, calculationModes: CalculationModes.All);
            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            Models.ShoppingCart shoppingCart;
            // The All level goes through AddKitDetailsToShoppingCart, which maps at All and then
            // adds kit details. Every other level uses the mapper directly.
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                shoppingCart = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {

                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                shoppingCart = shoppingCartMapper.ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
            }

            return shoppingCart;
        }

        /// <summary>
        /// Adds the items to the shopping cart. Creates a new anonymous shopping cart or user Cart when null or empty is passed as a cart id.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="listings">The listings.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The shopping cart. </returns>
        /// <exception cref="ArgumentNullException">Parameter cannot be null or empty.</exception>
        /// <exception cref="DataValidationException">Could not find cart object.</exception>
        public virtual Models.ShoppingCart AddItems(string shoppingCartId, string customerId, IEnumerable<Models.Listing> listings, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (listings == null)
            {
                throw new ArgumentNullException("listings");
            }

            Models.ShoppingCart cart = null;

            // For a logged-in customer, the passed shoppingCartId is ignored. The customer's
            // active cart id is used instead, or an empty id when there is no active cart or it
            // has expired. An empty id makes the next step create a new cart, so an anonymous cart
            // id passed together with a customer id is never written to.
            if (!string.IsNullOrWhiteSpace(customerId))
            {
                // since only a single user cart is maintained for the logged in user, we look for the user's single cart id
                cart = this.GetActiveShoppingCart(customerId, dataLevel, productValidator, searchEngine);
                shoppingCartId = cart == null ? string.Empty : cart.CartId;
            }

            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            // A new cart is created empty and without calculation, because lines are added and
            // priced in the following call.
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                // create a new anonymous cart
                shoppingCartId = TokenHelper.GenerateTransactionId();
                orderManager.CreateOrUpdateCart(new Cart { Id = shoppingCartId, CustomerId = customerId }, CalculationModes.None);
            }

            // Prices, discounts and totals are recalculated. No other mode is requested.
            CalculationModes calculationModes = CalculationModes.Prices | CalculationModes.Discounts | CalculationModes.Totals;
            ICollection<CartLine> lines = new ShoppingCartMapper(this.Configuration).GetCartLinesFromListing(listings, productValidator);

            // A null result is reported as CartNotFound using the id actually used, which for a
            // logged-in customer may differ from the one passed in.
            Cart updatedCart = orderManager.AddCartLines(shoppingCartId, customerId, lines, calculationModes);
            if (updatedCart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                cart = this.AddKitDetailsToShoppingCart(updatedCart, productValidator, searchEngine);
            }
            else
            {

                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                cart = shoppingCartMapper.ConvertToViewModel(updatedCart, dataLevel, productValidator, searchEngine);
            }

            return cart;
        }

        /// <summary>
        /// Removes a number of items from the shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="lineIds">The line IDs of the items to remove.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The shopping cart.</returns>
        /// <exception cref="ArgumentNullException">Parameter cannot be null or empty.</exception>
        /// <exception cref="DataValidationException">Could not find cart object.</exception>
        public virtual Models.ShoppingCart RemoveItems(string shoppingCartId, string customerId, IEnumerable<string> lineIds, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            if (lineIds == null)
            {
                throw new ArgumentNullException("lineIds");
            }

            CalculationModes calculationModes = CalculationModes.Prices | CalculationModes.Discounts | CalculationModes.Totals;
            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            Cart updatedCart = orderManager.DeleteCartLines(shoppingCartId, customerId, lineIds, calculationModes);
            if (updatedCart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            Models.ShoppingCart cart;
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                cart = this.AddKitDetailsToShoppingCart(updatedCart, productValidator, searchEngine);
            }
            else
            {

                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                cart = shoppingCartMapper.ConvertToViewModel(updatedCart, dataLevel, productValidator, searchEngine);
            }

            return cart;
        }

        /// <summary>
        /// Sets the cart affiliation loyalty tiers.
        /// </summary>
        /// <param name="cartId">The cart identifier.</param>
        /// <param name="affiliationLoyaltyTierIds">Affiliation loyalty tier IDs.</param>
        /// <exception cref="ArgumentNullException"><paramref name="affiliationLoyaltyTierIds" /> is <c>null</c>.</exception>
        /// <exception cref="DataValidationException">Could not find cart object.</exception>
        public virtual void SetCartAffiliationLoyaltyTiers(string cartId, IEnumerable<long> affiliationLoyaltyTierIds)
        {
            // A null list throws. An empty list clears every affiliation line.
            if (affiliationLoyaltyTierIds == null)
            {
                throw new ArgumentNullException("affiliationLoyaltyTierIds");
            }

            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);

            // Read without a customer id and without any calculation.
            Cart cart = orderManager.GetCart(cartId, CalculationModes.None);
            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", cartId);
            }

            // Clear removes affiliation lines of every type, not only loyalty tiers. Ids are then
            // added in the given order, and duplicates are kept.
            cart.AffiliationLines.Clear();
            foreach (var id in affiliationLoyaltyTierIds)
            {
                cart.AffiliationLines.Add(new AffiliationLoyaltyTier { AffiliationId = id, AffiliationType = RetailAffiliationType.LoyaltyTier });
            }

            // Written back with the default calculation modes of CreateOrUpdateCart.
            orderManager.CreateOrUpdateCart(cart);
        }

        /// <summary>
        /// Gets the cart affiliation loyalty tiers.
        /// </summary>
        /// <param name="cartId">The cart identifier.</param>
        /// <returns>Affiliation loyalty tier IDs.</returns>
        /// <exception cref="DataValidationException">Could not find cart object.</exception>
        public virtual IEnumerable<long> GetCartAffiliationLoyaltyTiers(string cartId)
        {
            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);

            Cart cart = orderManager.GetCart(cartId, CalculationModes.None);
            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", cartId);
            }

            IList<long> loyaltyTiers = new List<long>();
            // The loop variable casts each affiliation line to AffiliationLoyaltyTier; lines are
            // then filtered by type. The result is an empty list when the cart has no loyalty
            // tiers.
            foreach (AffiliationLoyaltyTier affiliation in cart.AffiliationLines)
            {
                if (affiliation.AffiliationType == RetailAffiliationType.LoyaltyTier)
                {
                    loyaltyTiers.Add(affiliation.AffiliationId);
                }
            }

            return loyaltyTiers;
        }

        /// <summary>
        /// Updates the items in the cart.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="items">The list of items to update.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The shopping cart.</returns>
        /// <exception cref="ArgumentNullException">Parameter cannot be null or empty.</exception>
        /// <exception cref="DataValidationException">Could not find cart object.</exception>
        public virtual Models.ShoppingCart UpdateItems(string shoppingCartId, string customerId, IEnumerable<Models.TransactionItem> items, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);

            // Read without calculation, because all lines are recalculated when they are written
            // back below.
            Cart cart = orderManager.GetCart(shoppingCartId, customerId, calculationModes: CalculationModes.None);
            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            foreach (var item in items)
            {
                // Items are checked one at a time, and the cart is only written after the loop. An
                // item with zero or negative quantity therefore throws before anything is saved,
                // even if earlier items were already changed in memory.
                if (item.Quantity <= 0)
                {
                    string message = string.Format("The quantity of an item must be positive - Line:{0} Item:{1} Quantity:{2}", item.LineId, item.ProductId, item.Quantity);
                    throw new DataValidationException(DataValidationErrors.InvalidQuantity, message);
                }

                // Single throws InvalidOperationException when no cart line, or more than one, has
                // the item's LineId.
                CartLine cartLine = cart.CartLines.Where(l => l.LineId == item.LineId).Single();
                cartLine.Quantity = item.Quantity;
            }

            CalculationModes calculationModes = CalculationModes.All;
            // The whole line collection is sent, including lines that were not changed, and
            // recalculated with every mode.
            Cart updatedCart = orderManager.UpdateCartLines(shoppingCartId, customerId, cart.CartLines, calculationModes);
            if (updatedCart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            Models.ShoppingCart shoppingCart;
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                shoppingCart = this.AddKitDetailsToShoppingCart(updatedCart, productValidator, searchEngine);
            }
            else
            {

                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                shoppingCart = shoppingCartMapper.ConvertToViewModel(updatedCart, dataLevel, productValidator, searchEngine);
            }

            return shoppingCart;
        }

        /// <summary>
        /// Moves or Combines items from one Shopping cart to another destination shopping cart.
        /// <para>
        /// It combines the items of source shopping cart and destination shopping cart and recalcuates the source shopping cart and destination shopping cart.
        /// </para>
        /// <para>
        /// Note: The recalculation will happen only for the source shopping cart and destination shopping cart.
        /// </para>
        /// </summary>
        /// <param name="sourceShoppingCartId">The source shopping cart id.</param>
        /// <param name="destinationShoppingCartId">The destination shopping cart id.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The destination shopping cart.</returns>
        /// <exception cref="ArgumentNullException">Parameter(s) cannot be null or empty.</exception>
        public virtual Models.ShoppingCart MoveItemsBetweenCarts(string sourceShoppingCartId, string destinationShoppingCartId, string customerId, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(sourceShoppingCartId))
            {
                throw new ArgumentNullException("sourceShoppingCartId");
            }

            if (string.IsNullOrWhiteSpace(destinationShoppingCartId))
            {
                throw new ArgumentNullException("destinationShoppingCartId");
            }

            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);

            // The source cart is read without a customer id.
            Cart cartToMove = orderManager.GetCart(sourceShoppingCartId, customerId: null, calculationModes: CalculationModes.None);

            // A missing or empty source cart leaves both carts untouched. The destination is then
            // returned through GetShoppingCart, which throws if the destination cannot be found.
            if (cartToMove != null && cartToMove.CartLines.Any())
            {
                ICollection<Models.Listing> listingsToMove = new ShoppingCartMapper(this.Configuration).GetListingsFromCart(cartToMove);

                // Items are added to the destination before they are removed from the source. If
                // adding throws, the source is untouched; if removing throws, the items sit in
                // both carts. With a non-blank customerId, AddItems writes to that customer's
                // active cart rather than to destinationShoppingCartId.
                Models.ShoppingCart destinationShoppingCart = this.AddItems(destinationShoppingCartId, customerId, listingsToMove, dataLevel, productValidator, searchEngine);

                // Line ids come from the source cart as it was read before the move.
                IEnumerable<string> cartLineIdsToRemove = cartToMove.CartLines.Select(i => i.LineId);

                this.RemoveItems(sourceShoppingCartId, customerId, cartLineIdsToRemove, dataLevel, productValidator, searchEngine);

                // The returned cart reflects its state after the add, before the source lines were
                // removed.
                return destinationShoppingCart;
            }
            else
            {
                Models.ShoppingCart destinationShoppingCart = this.GetShoppingCart(destinationShoppingCartId, customerId, dataLevel, productValidator, searchEngine);

                return destinationShoppingCart;
            }
        }

        /// <summary>
        /// Gets all promotions for shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The shopping cart.</returns>
        /// <exception cref="ArgumentNullException">Parameter cannot be null or empty.</exception>
        /// <exception cref="DataValidationException">Could not find cart object.</exception>
        public virtual Models.ShoppingCart GetAllPromotionsForShoppingCart(string shoppingCartId, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            Cart cart = orderManager.GetPromotionsForCart(shoppingCartId);
            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            Models.ShoppingCart shoppingCart;
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                shoppingCart = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {

                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                shoppingCart = shoppingCartMapper.ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
            }

            return shoppingCart;
        }

        /// <summary>
        /// Commences the checkout. Creates another cart just for checkout.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="previousCheckoutCartId">The previous check cart id, if any. It can be null or empty.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <returns>The shopping cart.</returns>
        /// <exception cref="ArgumentNullException">Parameter cannot be null or empty.</exception>
        /// <exception cref="DataValidationException">Could not find cart object.</exception>
        public virtual Models.ShoppingCart CommenceCheckout(string shoppingCartId, string customerId, string previousCheckoutCartId, IProductValidator productValidator, ISearchEngine searchEngine, Models.ShoppingCartDataLevel dataLevel)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            Cart cart = orderManager.GetCart(shoppingCartId, customerId, calculationModes: CalculationModes.None);
            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            // A loyalty card with no status or a Blocked status is cleared. Only the in-memory
            // source cart changes, and it is never saved, so only the checkout cart receives the
            // cleared value.
            if (!string.IsNullOrEmpty(cart.LoyaltyCardId))
            {
                var validateLoyaltyCard = this.LoyaltyController.GetLoyaltyCardStatus(cart.LoyaltyCardId);
                if (validateLoyaltyCard == null || validateLoyaltyCard.CardTenderType == Models.LoyaltyCardTenderType.Blocked)
                {
                    cart.LoyaltyCardId = string.Empty;
                }
            }

            // The checkout cart is a separate cart with a new id and type Checkout. The source
            // shopping cart keeps its lines.
            string checkoutCartId = TokenHelper.GenerateTransactionId();
            var checkoutCart = new Cart { Id = checkoutCartId, CustomerId = customerId, CartType = CartType.Checkout, LoyaltyCardId = cart.LoyaltyCardId };
            checkoutCart = orderManager.CreateOrUpdateCart(checkoutCart, CalculationModes.None);
            // Lines are copied after the checkout cart exists. Discount codes are copied last, and
            // only when the source has any.
            checkoutCart = orderManager.AddCartLines(checkoutCartId, checkoutCart.CustomerId, cart.CartLines);
            if (cart.DiscountCodes != null && cart.DiscountCodes.Any())
            {
                checkoutCart = orderManager.AddDiscountCodesToCart(checkoutCartId, new System.Collections.ObjectModel.Collection<string>(cart.DiscountCodes));
            }

            Models.ShoppingCart returnCart;
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                returnCart = this.AddKitDetailsToShoppingCart(checkoutCart, productValidator, searchEngine);
            }
            else
            {

                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                returnCart = shoppingCartMapper.ConvertToViewModel(checkoutCart, dataLevel, productValidator, searchEngine);
            }

            // The previous checkout cart is deleted only after the new one is built. A
            // CommerceRuntimeException is only logged, so checkout still succeeds; other exception
            // types propagate.
            if (!string.IsNullOrWhiteSpace(previousCheckoutCartId))
            {
                try
                {
                    // this is an old cart that is no longer used; delete it
                    orderManager.DeleteCarts(customerId, new[] { previousCheckoutCartId });
                }
                catch (CommerceRuntimeException ex)
                {
                    NetTracer.Warning(ex, "ShoppingCartController::CommenceCheckout - Failed to delete a previous checkout cart with id {0}.", previousCheckoutCartId);
                }
            }

            return returnCart;
        }

        /// <summary>
        /// Gets the kit configuration information.
        /// </summary>
        /// <param name="kitProductMasterIdentifier">The kit product master identifier.</param>
        /// <param name="catalogId">The catalog identifier.</param>
        /// <param name="kitLines">The kit lines.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The kit configuration information.</returns>
        /// <exception cref="ArgumentNullException">
        /// Parameter cannot be null or empty.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Information for kit variant is not found.
        /// </exception>
        public virtual Models.KitConfigurationInformation GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, IEnumerable<Models.KitLine> kitLines, string customerId, ISearchEngine searchEngine)
        {
            if (kitLines == null)
            {
                throw new ArgumentNullException("kitLines");
            }

            // Zero ids are rejected with ArgumentNullException even though the type is long.
            if (kitProductMasterIdentifier == 0)
            {
                throw new ArgumentNullException("kitProductMasterIdentifier");
            }

            if (catalogId == 0)
            {
                throw new ArgumentNullException("catalogId");
            }

            if (searchEngine == null)
            {
                throw new ArgumentNullException("searchEngine");
            }

            System.Collections.ObjectModel.Collection<KitLineProductProperty> kitLineProperties = new ShoppingCartMapper(this.Configuration).ConvertToDataModel(kitLines);

            Models.KitConfigurationInformation kitConfigurationInfo = new Models.KitConfigurationInformation();

            // The tuple order is title, customer item number, product id and configuration id.
            Tuple<string, string, long, string> kitVariantInfo = searchEngine.GetKitVariantProductInfo(kitProductMasterIdentifier, catalogId, kitLineProperties);

            kitConfigurationInfo.Title = kitVariantInfo.Item1;
            kitConfigurationInfo.CustomerItemNumber = kitVariantInfo.Item2;
            kitConfigurationInfo.ProductIdentifier = kitVariantInfo.Item3;
            kitConfigurationInfo.ConfigurationIdentifier = kitVariantInfo.Item4;

            // A product id of 0 means no variant was resolved. Price and availability are then
            // left at their defaults.
            if (kitConfigurationInfo.ProductIdentifier != 0)
            {
                var allProductDimensions = new List<long>();
                allProductDimensions.Add(kitConfigurationInfo.ProductIdentifier);

                // The list holds only the variant id. A result without an entry for that id throws
                // InvalidOperationException.
                var priceResults = this.PricingController.GetIndependentProductPriceDiscount(allProductDimensions, 0, 0, customerId, null);
                Models.ListingPrice priceForKit = priceResults.FirstOrDefault(p => p.ListingId == kitConfigurationInfo.ProductIdentifier);
                if (priceForKit == null)
                {
                    throw new InvalidOperationException(string.Format("No price was returned for product id {0}.", kitConfigurationInfo.ProductIdentifier));
                }

                kitConfigurationInfo.BasePriceWithCurrency = priceForKit.BasePriceWithCurrency;
                kitConfigurationInfo.BasePrice = priceForKit.BasePrice;
                kitConfigurationInfo.AdjustedPriceWithCurrency = priceForKit.AdjustedPriceWithCurrency;
                kitConfigurationInfo.AdjustedPrice = priceForKit.AdjustedPrice;
                kitConfigurationInfo.DiscountedPrice = priceForKit.DiscountedPrice;
                kitConfigurationInfo.DiscountedPriceWithCurrency = priceForKit.DiscountedPriceWithCurrency;

                // First throws InvalidOperationException when the availability result has no entry
                // for the variant.
                kitConfigurationInfo.AvailabilityCount = this.StoreProductAvailabilityController.GetListingAvailableQuantity(allProductDimensions, customerId).First(a => a.ListingId == kitConfigurationInfo.ProductIdentifier).AvailableQuantity;
            }

            return kitConfigurationInfo;
        }

        /// <summary>
        /// Adds or removes promotion code from cart.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart ID.</param>
        /// <param name="customerId">Customer ID.</param>
        /// <param name="promotionCode">Promotion code.</param>
        /// <param name="isAdd">True if adding promotion code.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>Shopping cart.</returns>
        public virtual Models.ShoppingCart AddOrRemovePromotionCode(string shoppingCartId, string customerId, string promotionCode, bool isAdd, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (string.IsNullOrWhiteSpace(shoppingCartId))
            {
                throw new ArgumentNullException("shoppingCartId");
            }

            if (string.IsNullOrWhiteSpace(promotionCode))
            {
                throw new ArgumentNullException("promotionCode");
            }

            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            Cart cart;
            // A single code is added or removed per call. A null cart from either path is reported
            // as CartNotFound.
            if (isAdd)
            {
                cart = orderManager.AddDiscountCodesToCart(shoppingCartId, customerId, new System.Collections.ObjectModel.Collection<string> { promotionCode });
            }
            else
            {
                cart = orderManager.RemoveDiscountCodesFromCart(shoppingCartId, customerId, new System.Collections.ObjectModel.Collection<string> { promotionCode });
            }

            if (cart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} was not found.", shoppingCartId);
            }

            Models.ShoppingCart shoppingCart;
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                shoppingCart = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {

                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                shoppingCart = shoppingCartMapper.ConvertToViewModel(cart, dataLevel, productValidator, searchEngine);
            }

            return shoppingCart;
        }

        /// <summary>
        /// Gets the active shopping cart for user.
        /// </summary>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The shopping cart.</returns>
        /// <exception cref="ArgumentNullException">Parameter cannot be null or empty.</exception>
        public virtual Models.ShoppingCart GetActiveShoppingCart(string customerId, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // Whitespace-only customer ids are rejected the same way as null.
            if (string.IsNullOrWhiteSpace(customerId))
            {
                throw new ArgumentNullException("customerId");
            }

            Models.ShoppingCart shoppingCart;
            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            Cart cart = orderManager.GetActiveCart(customerId, calculationModes: CalculationModes.All);
            // A missing cart still goes through the mapper. This method returns null when the
            // mapped result is null or the cart has expired.
            if (cart != null && dataLevel == Models.ShoppingCartDataLevel.All)
            {
                shoppingCart = this.AddKitDetailsToShoppingCart(cart, productValidator, searchEngine);
            }
            else
            {
                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                shoppingCart = shoppingCartMapper.ConvertToViewModel(cart, dataLevel: dataLevel, productValidator: productValidator, searchEngine: searchEngine);
            }

            // Expiry is judged from LastModifiedDate, so a cart that is read but never changed
            // still expires.
            if (shoppingCart == null || this.HasCartExpired(shoppingCart.LastModifiedDate))
            {
                return null;
            }

            return shoppingCart;
        }

        /// <summary>
        /// Associates the provided anonymous cart with the specified customer account.
        /// </summary>
        /// <param name="shoppingCartIdToBeClaimed">The shopping cart to be claimed.</param>
        /// <param name="customerId">The logged-in customer's id.</param>
        /// <param name="dataLevel">The amount of detail to populate on the model.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The shopping cart.</returns>
        public virtual Models.ShoppingCart ClaimAnonymousCart(string shoppingCartIdToBeClaimed, string customerId, Models.ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            Cart cart = orderManager.GetCart(shoppingCartIdToBeClaimed, customerId: customerId, calculationModes: CalculationModes.None);
            // Only a cart without an owner can be claimed. Null is returned when the cart is
            // missing or already owned, even when the owner is this same customer.
            if (cart == null || !string.IsNullOrWhiteSpace(cart.CustomerId))
            {
                return null;
            }

            // Only the id, the new owner and the Shopping cart type are sent.
            var claimedCart = new Cart { Id = shoppingCartIdToBeClaimed, CustomerId = customerId, CartType = CartType.Shopping };
            claimedCart = orderManager.CreateOrUpdateCart(claimedCart, CalculationModes.None);
            if (claimedCart == null)
            {
                throw new DataValidationException(DataValidationErrors.CartNotFound, "Shopping cart {0} of customer {1} was not found.", shoppingCartIdToBeClaimed, customerId);
            }

            Models.ShoppingCart shoppingCart;
            if (dataLevel == Models.ShoppingCartDataLevel.All)
            {
                shoppingCart = this.AddKitDetailsToShoppingCart(claimedCart, productValidator, searchEngine);
            }
            else
            {

                ShoppingCartMapper shoppingCartMapper = new ShoppingCartMapper(this.Configuration);
                shoppingCart = shoppingCartMapper.ConvertToViewModel(claimedCart, dataLevel, productValidator, searchEngine);
            }

            return shoppingCart;
        }

        /// <summary>
        /// Determines whether the provided cart has expired.
        /// </summary>
        /// <param name="cartLastModifiedDate">Cart's last modified date.</param>
        /// <returns>True if cart has expired; false otherwise.</returns> 
        protected virtual bool HasCartExpired(DateTime cartLastModifiedDate)
        {
            // The subtraction ignores DateTimeKind, so the last modified date is compared as if it
            // were UTC.
            DateTime currentDate = DateTime.UtcNow;
            try
            {
                // The setting is read on every call. Only a FormatException is wrapped; a missing
                // setting makes int.Parse throw ArgumentNullException, and a value out of range
                // throws OverflowException.
                int expiryTerm = int.Parse(ConfigurationManager.AppSettings[ShoppingCartExpiryTermPropertyName], CultureInfo.InvariantCulture);
                TimeSpan span = currentDate - cartLastModifiedDate;
                // Days counts whole days and drops the remainder. With a term of 30, an age of 30
                // days and 23 hours gives 30, which is not expired; 31 days is expired. A date in
                // the future gives a negative count and never expires.
                int days = span.Days;
                return days > expiryTerm;
            }
            catch (FormatException exception)
            {
                string message = "Exception obtaining expiry term";
                throw new FormatException(message, exception);
            }
        }

        /// <summary>
        /// Gets a loyalty controller.
        /// </summary>
        /// <value>The loyalty controller <see cref="LoyaltyController" />.</value>
        protected virtual LoyaltyController LoyaltyController
        {
            get
            {
                // Double-checked locking: the field is tested again inside the lock, so concurrent
                // first calls create only one controller.
                if (this.loyaltyControllerValue == null)
                {
                    lock (loyaltySyncRoot)
                    {
                        if (this.loyaltyControllerValue == null)
                        {
                            this.loyaltyControllerValue = new LoyaltyController();
                            this.loyaltyControllerValue.SetConfiguration(this.Configuration);
                        }
                    }
                }

                return this.loyaltyControllerValue;
            }
        }

        /// <summary>
        /// Gets a pricing controller.
        /// </summary>
        /// <value>The pricing controller <see cref="PricingController" />.</value>
        protected virtual PricingController PricingController
        {
            get
            {
                if (this.pricingControllerValue == null)
                {
                    lock (pricingSyncRoot)
                    {
                        if (this.pricingControllerValue == null)
                        {
                            this.pricingControllerValue = new PricingController();
                            this.pricingControllerValue.SetConfiguration(this.Configuration);
                        }
                    }
                }

                return this.pricingControllerValue;
            }
        }

        /// <summary>
        /// Gets the product availability controller.
        /// </summary>
        /// <value>The product availability controller <see cref="StoreProductAvailabilityController" />.</value>
        protected virtual StoreProductAvailabilityController StoreProductAvailabilityController
        {
            get
            {
                if (this.storeProductAvailabilityControllerValue == null)
                {
                    lock (storeProductAvailabilitySyncRoot)
                    {
                        if (this.storeProductAvailabilityControllerValue == null)
                        {
                            this.storeProductAvailabilityControllerValue = new StoreProductAvailabilityController();
                            this.storeProductAvailabilityControllerValue.SetConfiguration(this.Configuration);
                        }
                    }
                }

                return this.storeProductAvailabilityControllerValue;
            }
        }

        /// <summary>
        /// Adds kit details to the shopping cart.
        /// </summary>
        /// <param name="cart">The cart.</param>
        /// <param name="productValidator">Product validation service.</param>
        /// <param name="searchEngine">The implementation of the search engine to use while populating the search information for the kit components.</param>
        /// <returns>The shopping cart.</returns>
        internal virtual Models.ShoppingCart AddKitDetailsToShoppingCart(Cart cart, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // Get other product details from Product
            CommerceRuntime commerceRuntime = CrtUtilities.GetCommerceRuntime();
            OrderManager orderManager = OrderManager.Create(commerceRuntime);
            // Products are looked up by the cart's id.
            var productList = orderManager.GetProductsInCart(cart.Id);
            ShoppingCartMapper mapper = new ShoppingCartMapper(this.Configuration);
            // Always mapped at the All level, whatever level the caller asked for.
            Models.ShoppingCart shoppingCart = mapper.ConvertToViewModel(cart, Models.ShoppingCartDataLevel.All, productValidator, searchEngine);

            // Populate the item dimension and kit item details
            KitMapper kitMapper = new KitMapper(this.Configuration);
            // Kit and dimension details are filled into the mapped items in place.
            kitMapper.PopulateKitItemDetails(shoppingCart.Items, productList, searchEngine);
            return shoppingCart;
        }
    }
}
