/*
 * Turns commerce runtime sales orders into storefront view models, one per order, with optional
 * line items. The public batch method fetches the shared lookups once: delivery options keyed by
 * code, the channel time zone, and a single product search for every listing id on every line. It
 * then converts each order and its lines against those lookups. When lines are included, it runs a
 * second search for kit component products and hands all items to KitMapper to fill in kit
 * details. Product properties fill each line item, and lines whose product is not found get
 * placeholder text and an inactive link.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Microsoft.Dynamics.Commerce.Runtime;
using Microsoft.Dynamics.Commerce.Runtime.Client;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Commerce.Runtime.Messages;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    /// <summary>
    /// Order mapper. Maps commerce service order objects to storefront/website view objects.
    /// </summary>
    public class OrderMapper
    {
        /// <summary>
        /// Property keys looked up in the culture-specific product property dictionary in
        /// PopulateSalesItemDetailsFromProduct; a key missing from a product leaves that item field
        /// unset.
        /// </summary>
        private const string ListingPropProductName = "ProductName";
        private const string ListingPropDescription = "Description";
        private const string ListingPropImage = "Image";
        private const string ListingPropColor = "Color";
        private const string ListingPropSize = "Size";
        private const string ListingPropStyle = "Style";
        private const string ListingPropConfiguration = "Configuration";
        /// <summary>
        /// Supplies the current culture for currency strings and is passed on to KitMapper, so it
        /// must be set before any conversion runs.
        /// </summary>
        private Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront.IConfiguration configurationValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="configuration">The configuration instance to cache.</param>
        public OrderMapper(IConfiguration configuration)
        {
            this.configurationValue = configuration;
        }

        /// <summary>
        /// Convert list of commerce service order objects to storefront/website view objects.
        /// </summary>
        /// <param name="orders">List of commerce service orders to be converted to storefront supported orders.</param>
        /// <param name="includeSalesLines">Indicates whether to include sales lines in sales orders result.</param>
        /// <param name="searchEngine">The search engine to use.</param>
        /// <returns>Collection of storefront/website view supported orders.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Refer to work item 2487816: Investigate possible issues flagged in Ecommerce file CatalogService.cs.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refer to work item 2487816: Investigate possible issues flagged in Ecommerce file CatalogService.cs.")]
        internal Collection<Models.SalesOrder> ConvertToViewModel(IEnumerable<SalesOrder> orders, bool includeSalesLines, ISearchEngine searchEngine)
        {
            // A null input yields null rather than an empty collection, so callers must check for
            // null.
            if (orders == null)
            {
                return null;
            }

            // retrieve delivery mode description for sales orders
            CommerceRuntime runtime = CrtUtilities.GetCommerceRuntime();
            // Delivery options are loaded once per batch and shared by every order and line, which
            // avoids a runtime call per line.
            OrderManager orderManager = OrderManager.Create(runtime);
            IEnumerable<DeliveryOption> deliveryOptions = orderManager.GetAllDeliveryOptions();

            // ToDictionary throws on duplicate or null codes, so each delivery option code must be
            // unique and non-null.
            IDictionary<string, DeliveryOption> deliveryOptionsDictionary = deliveryOptions.ToDictionary(dlvo => dlvo.Code);

            // get channel time zone
            ChannelManager channelManager = ChannelManager.Create(runtime);
            // An empty or whitespace time zone id makes the per-order conversion keep the stored
            // clock time unchanged.
            string timeZoneId = channelManager.GetChannelConfiguration().TimeZoneInfoId;

            // for each product in order line,
            // use ProductManager to retrieve the extended product information.
            long channelId = channelManager.GetCurrentChannelId();

            // Listing ids from all orders are deduplicated first, so one search covers the whole
            // batch instead of one search per order.
            IEnumerable<long> allUniqueProductIds = this.GetAllUniqueProductIds(orders);

            // Complete data level is requested because composition data (variants and kit
            // definitions) is read later from these products.
            ProductSearchCriteria productSearchCriteria = new ProductSearchCriteria(channelId);
            productSearchCriteria.Ids = allUniqueProductIds.AsReadOnly();
            productSearchCriteria.DataLevel = CommerceEntityDataLevel.Complete;

            ProductManager productManager = ProductManager.Create(runtime);
            var listingResult = productManager.SearchProducts(productSearchCriteria, new QueryResultSettings());
            // This map sends a line's listing id to the record id of the product that holds it,
            // and GetProductIdsOfKitComponents uses it to find the kit product for a variant.
            IDictionary<long, long> productMasterIdLookup = listingResult.ProductIdLookupMap;

            // These results hold only the products found for the line listing ids; the kit
            // component products are fetched by the second search below.
            IEnumerable<Product> productsWithoutKitComponents = listingResult.Results;

            // Every order is converted before kit handling starts, because PopulateKitItemDetails
            // changes the items already created here; a null entry in orders throws
            // ArgumentNullException from the per-order overload.
            Collection<Models.SalesOrder> result = new Collection<Models.SalesOrder>(orders.Select(i => this.ConvertToViewModel(i, includeSalesLines, searchEngine, timeZoneId, deliveryOptionsDictionary, productsWithoutKitComponents)).ToList());

            if (includeSalesLines)
            {
                // Kit components only matter when line items exist, so the second search is
                // skipped when lines are not included.
                IEnumerable<long> productIds = this.GetProductIdsOfKitComponents(allUniqueProductIds, productsWithoutKitComponents, listingResult.ProductIdLookupMap);
                if (productIds.Any())
                {
                    // The same criteria object is reused with only its Ids replaced, so the
                    // channel and the Complete data level carry over to the kit search.
                    productSearchCriteria.Ids = productIds.AsReadOnly();
                    ReadOnlyCollection<Product> kitcomponentlistingResults = productManager.SearchProducts(productSearchCriteria, new QueryResultSettings()).Results;
                    // Component products come first and line products after, giving KitMapper one
                    // list that covers both kits and their parts.
                    Collection<Product> listingResults = new Collection<Product>();
                    listingResults.AddRange(kitcomponentlistingResults);
                    listingResults.AddRange(productsWithoutKitComponents);

                    IEnumerable<Models.TransactionItem> transactionItems = this.GetAllTransactionItems(result);
                    KitMapper kitMapper = new KitMapper(this.configurationValue);
                    kitMapper.PopulateKitItemDetails(transactionItems, listingResults, searchEngine);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Collects the distinct component product ids for every line whose product is a kit. Each
        /// listing id is mapped to its product record id, the product is fetched from the search
        /// results, and for kits the line's id picks the kit variant whose component key list
        /// supplies the ids. Listing ids missing from the lookup map are skipped.
        /// </summary>
        private ICollection<long> GetProductIdsOfKitComponents(IEnumerable<long> productIdsFromSalesLines, IEnumerable<Product> products, IDictionary<long, long> productMasterIdLookUp)
        {
            HashSet<long> kitComponents = new HashSet<long>();
            // ToDictionary requires unique RecordIds among the products; the indexer below throws
            // if the mapped record id is not among them.
            var productLookup = products.ToDictionary(p => p.RecordId);
            foreach (long sl in productIdsFromSalesLines)
            {
                long productMasterId;
                if (productMasterIdLookUp.TryGetValue(sl, out productMasterId))
                {
                    Product slProduct = productLookup[productMasterId];

                    if (slProduct.IsKit)
                    {
                        // The line's own listing id, not the record id of the kit product, selects
                        // the kit variant, because the component list differs per variant.
                        var kitVariant = slProduct.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap[sl];
                        var kitComponent = kitVariant.KitComponentKeyList.Select(kcl => kcl.DistinctProductId).ToList();

                        // The HashSet drops components shared by several kits or lines, so each
                        // component is searched only once.
                        kitComponents.AddRange(kitComponent);
                    }
                }
            }

            return kitComponents;
        }

        /// <summary>
        /// Flattens the items of every converted order into one list for KitMapper; the items are
        /// the same objects held by the orders, so changes made to them show in the returned view
        /// models.
        /// </summary>
        private ICollection<Models.TransactionItem> GetAllTransactionItems(IEnumerable<Models.SalesOrder> salesOrders)
        {
            List<Models.TransactionItem> transactionItems = new List<Models.TransactionItem>();
            foreach (Models.SalesOrder salesOrder in salesOrders)
            {
                transactionItems.AddRange(salesOrder.Items);
            }

            return transactionItems;
        }

        /// <summary>
        /// Null orders and null lines are skipped, so only real lines give ids; the set keeps each
        /// listing id once.
        /// </summary>
        private ICollection<long> GetAllUniqueProductIds(IEnumerable<SalesOrder> salesOrders)
        {
            HashSet<long> productIdCollection = new HashSet<long>();

            foreach (SalesOrder salesOrder in salesOrders)
            {
                if (salesOrder != null)
                {
                    foreach (SalesLine saleLine in salesOrder.SalesLines)
                    {
                        if (saleLine != null)
                        {
                            productIdCollection.Add(saleLine.ListingId);
                        }
                    }
                }
            }

            return productIdCollection;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refer to work item 2487816: Investigate possible issues flagged in Ecommerce file CatalogService.cs.")]
        private Collection<Models.TransactionItem> ConvertToViewModel(IEnumerable<SalesLine> salesLines, ISearchEngine searchEngine, IDictionary<string, DeliveryOption> deliveryOptionsDictionary, IEnumerable<Product> products)
        {
            if (salesLines == null)
            {
                return null;
            }

            // The sequence is lazy, so Distinct is evaluated again on each Contains call below.
            IEnumerable<long> productWithVariantRecIds = salesLines.Select(s => s.ListingId).Distinct();

            // Create a map from recId to product
            // Note that the returned result contains duplicated product for master products and its variant
            Dictionary<long, Product> productMap = new Dictionary<long, Product>();

            // Create a map from variant recId to master product recId. 
            // (If the product is not master product, then it doesn't have variant and the product recid is its own recid
            Dictionary<long, long> productVariantRecIds = new Dictionary<long, long>();

            foreach (Product product in products)
            {
                // The search can return the same product more than once, so only the first copy
                // for each RecordId is kept.
                if (!productMap.ContainsKey(product.RecordId))
                {
                    productMap.Add(product.RecordId, product);
                }

                if (!product.IsMasterProduct)
                {
                    // A product that is not a master is its own listing, so its record id maps to
                    // itself.
                    productVariantRecIds[product.RecordId] = product.RecordId;
                }
                else
                {
                    // For a master product, only the variant ids that appear on these lines are
                    // mapped to the master's record id; the master's other variants are ignored.
                    foreach (long variantRecId in product.CompositionInformation.VariantInformation.IndexedVariants.Keys)
                    {
                        if (productWithVariantRecIds.Contains(variantRecId))
                        {
                            productVariantRecIds[variantRecId] = product.RecordId;
                        }
                    }
                }
            }

            Collection<Models.TransactionItem> salesOrderItems = new Collection<Models.TransactionItem>();
            foreach (SalesLine salesLine in salesLines)
            {
                Product product = null;
                long recId = 0;
                // A line whose listing id was not mapped keeps product as null, which sends it
                // down the unavailable-product branch.
                if (productVariantRecIds.TryGetValue(salesLine.ListingId, out recId))
                {
                    product = productMap[recId];
                }

                Models.TransactionItem salesOrderItem = this.GetSalesOrderItemFromSalesLine(salesLine, product, searchEngine, deliveryOptionsDictionary);
                salesOrderItems.Add(salesOrderItem);
            }

            return salesOrderItems;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Refer to work item 2487816: Investigate possible issues flagged in Ecommerce file CatalogService.cs.")]
        private Models.SalesOrder ConvertToViewModel(SalesOrder order, bool includeSalesLines, ISearchEngine searchEngine, string timeZoneId, IDictionary<string, DeliveryOption> deliveryOptionsDictionary, IEnumerable<Product> products)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            DateTime orderPlacedDate;

            // The stored clock time is treated as UTC and moved into the channel zone;
            // FindSystemTimeZoneById throws when the id is not a zone known to the system.
            if (!string.IsNullOrWhiteSpace(timeZoneId))
            {
                TimeZoneInfo channelTimeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
                orderPlacedDate = TimeZoneInfo.ConvertTimeFromUtc(order.OrderPlacedDate.DateTime, channelTimeZone);
            }
            else
            {
                orderPlacedDate = order.OrderPlacedDate.DateTime;
            }

            string currentCulture = this.configurationValue.GetCurrentCulture();

            // The dates are formatted with the current thread culture, while the amounts use the
            // configured culture.
            Models.SalesOrder viewModel = new Models.SalesOrder
            {
                Id = order.Id,
                ChannelId = order.ChannelId,
                OrderPlacedDate = orderPlacedDate.ToString(),
                PaymentStatus = (int)order.Status,
                RequestedDeliveryDate = order.RequestedDeliveryDate.GetValueOrDefault().DateTime.ToShortDateString(),
                SalesId = order.SalesId,
                Status = order.Status.ToString(),
                TaxAmountWithCurrency = Utilities.ToCurrencyString(order.TaxAmount, currentCulture),
                TotalAmountWithCurrency = Utilities.ToCurrencyString(order.TotalAmount, currentCulture),
                ConfirmationId = order.ChannelReferenceId,
                ShippingAddress = AddressMapper.ConvertToViewModel(order.ShippingAddress),
                SubtotalWithCurrency = Utilities.ToCurrencyString(order.SubtotalAmount, currentCulture),
                LoyaltyCardId = order.LoyaltyCardId,
                ChargeAmountWithCurrency = Utilities.ToCurrencyString(order.ChargeAmount, currentCulture),
                DiscountAmountWithCurrency = Utilities.ToCurrencyString(order.LineDiscount + order.TotalDiscount + order.PeriodicDiscountAmount, currentCulture)
            };

            viewModel.DeliveryModeId = order.DeliveryMode;
            // Falls back to the mode id when the mode code is not among the channel's delivery
            // options.
            viewModel.DeliveryModeDescription = OrderMapper.GetDeliveryModeDescription(order.DeliveryMode, deliveryOptionsDictionary);

            if (order.DiscountCodes != null)
            {
                viewModel.DiscountCodes.AddRange(order.DiscountCodes);
            }

            // Every order receives the same batch product list, so lines are matched against the
            // products from all orders.
            if (includeSalesLines)
            {
                Collection<Models.TransactionItem> salesItems = this.ConvertToViewModel(order.SalesLines, searchEngine, deliveryOptionsDictionary, products);
                if (salesItems != null)
                {
                    viewModel.Items.AddRange(salesItems);
                }
            }

            // The initializer has already set Status to "Unknown" for this value, so this override
            // must stay after it.
            if (order.Status == SalesStatus.Unknown)
            {
                viewModel.Status = "Pending";
            }

            return viewModel;
        }

        /// <summary>
        /// Builds a view item from a sales line. Amounts are taken from the line, while the URL and
        /// description come from the search engine's listing properties. Product properties
        /// overwrite name, image and variant fields when the product is known. If not, placeholders
        /// are used instead.
        /// </summary>
        private Models.TransactionItem GetSalesOrderItemFromSalesLine(SalesLine salesLine, Product product, ISearchEngine searchEngine, IDictionary<string, DeliveryOption> deliveryOptionsDictionary)
        {
            if (salesLine == null)
            {
                return null;
            }

            Models.TransactionItem salesOrderItem = new Models.TransactionItem();

            // Sums the effective amount of every discount line; a line with no discounts gives 0.
            salesOrderItem.DiscountAmount = salesLine.DiscountLines.Select(dl => dl.EffectiveAmount).Sum();
            salesOrderItem.DiscountAmountWithCurrency = Utilities.ToCurrencyString(salesOrderItem.DiscountAmount, this.configurationValue.GetCurrentCulture());

            salesOrderItem.ProductId = salesLine.ListingId;
            salesOrderItem.PriceWithCurrency = Utilities.ToCurrencyString(salesLine.Price, this.configurationValue.GetCurrentCulture());
            // The cast truncates fractional quantities toward zero; for example, 2.5 becomes 2.
            salesOrderItem.Quantity = (int)salesLine.Quantity;

            salesOrderItem.NetAmountWithCurrency = Utilities.ToCurrencyString(salesLine.NetAmount, this.configurationValue.GetCurrentCulture());

            // set sales online item delivery mode
            salesOrderItem.DeliveryModeId = salesLine.DeliveryMode;
            salesOrderItem.ElectronicDeliveryEmail = salesLine.ElectronicDeliveryEmailAddress;
            salesOrderItem.DeliveryModeDescription = OrderMapper.GetDeliveryModeDescription(salesLine.DeliveryMode, deliveryOptionsDictionary);
            salesOrderItem.ItemId = salesLine.ItemId;

            // Offer names are joined with commas; no discount lines gives an empty string.
            salesOrderItem.OfferNames = string.Join(",", salesLine.DiscountLines.Select(dl => dl.OfferName));

            // Get product listing
            bool includeCustomProperties = false;
            // Only the path and description properties are requested, and custom properties are
            // excluded.
            IDictionary<string, object> listingProperties = searchEngine.GetListingProperties(includeCustomProperties, salesOrderItem.ProductId, searchEngine.PathSearchPropertyName, searchEngine.DescriptionSearchPropertyName);

            if (listingProperties != null)
            {
                object urlValue;
                if (listingProperties.TryGetValue(searchEngine.PathSearchPropertyName, out urlValue))
                {
                    salesOrderItem.ProductUrl = (string)urlValue;
                }

                object descriptionValue;
                if (listingProperties.TryGetValue(searchEngine.DescriptionSearchPropertyName, out descriptionValue))
                {
                    salesOrderItem.Description = (string)descriptionValue;
                }
            }
            else
            {
                // No listing found means no link and no description from the search engine.
                salesOrderItem.ProductUrl = Utilities.InactiveLinkUrl;
            }

            if (product != null)
            {
                // Product properties present here overwrite the description taken from the listing
                // above.
                this.PopulateSalesItemDetailsFromProduct(salesOrderItem, product);
            }
            else
            {
                // The production is no longer available
                salesOrderItem.ImageData = Utilities.GetDefaultProductImageData();
                // The unavailable branch overwrites any URL found in the listing with the inactive
                // link and names the item by the line's ProductId.
                salesOrderItem.ProductName = string.Format(Storefront.Resources.ProductNameUnavailableTemplate, salesLine.ProductId);
                salesOrderItem.ProductUrl = Utilities.InactiveLinkUrl;
                // For example, a line described as "Blue shirt" shows "[<unavailable text>] Blue
                // shirt", where the bracketed text comes from resources.
                salesOrderItem.Description = string.Format("[{0}] {1}", Storefront.Resources.ProductUnavailableDescription, salesLine.Description);

                // Update variant information for this item
                if (salesLine.Variant != null)
                {
                    // The line's own variant data is the only source of color, size and
                    // configuration when no product was found; style stays unset.
                    salesOrderItem.Color = salesLine.Variant.Color;
                    salesOrderItem.Size = salesLine.Variant.Size;
                    salesOrderItem.Configuration = salesLine.Variant.Configuration;
                }
            }

            // populate the shipping address
            salesOrderItem.ShippingAddress = AddressMapper.ConvertToViewModel(salesLine.ShippingAddress);

            return salesOrderItem;
        }

        /// <summary>
        /// Populates CRT product properties onto CSU sales item.
        /// </summary>
        /// <param name="salesItem">The SalesOrderItem.</param>
        /// <param name="product">The Product.</param>
        private void PopulateSalesItemDetailsFromProduct(Models.TransactionItem salesItem, Product product)
        {
            salesItem.ProductNumber = product.ProductNumber;

            // get channel default culture
            CultureInfo cultureInfo = CrtUtilities.GetChannelDefaultCulture();

            ProductPropertyDictionary productProperties;
            // A master product holding this item's listing id as a variant yields that variant's
            // properties, such as color and size; any other product yields its own properties.
            if (product.IsMasterProduct && product.CompositionInformation.VariantInformation.IndexedVariants.ContainsKey(salesItem.ProductId))
            {
                productProperties = product.GetIndexedProperties(salesItem.ProductId, cultureInfo.Name);
            }
            else
            {
                productProperties = product.GetIndexedProperties(cultureInfo.Name);
            }

            // set product image
            if (productProperties.ContainsKey(OrderMapper.ListingPropImage))
            {
                // The image property value is cast to RichMediaLocations before it is serialized
                // to JSON, so any other type throws InvalidCastException.
                salesItem.ImageData = Utilities.ConvertRichMediaToJson((RichMediaLocations)productProperties[OrderMapper.ListingPropImage].Value);
            }

            ProductProperty productNameProperty;
            if (productProperties.TryGetValue(OrderMapper.ListingPropProductName, out productNameProperty))
            {
                salesItem.ProductName = (string)productNameProperty.Value;
            }

            ProductProperty productDescriptionProperty;
            if (productProperties.TryGetValue(OrderMapper.ListingPropDescription, out productDescriptionProperty))
            {
                salesItem.Description = (string)productDescriptionProperty.Value;
            }

            ProductProperty colorProperty;
            if (productProperties.TryGetValue(OrderMapper.ListingPropColor, out colorProperty))
            {
                salesItem.Color = (string)colorProperty.Value;
            }

            ProductProperty sizeProperty;
            if (productProperties.TryGetValue(OrderMapper.ListingPropSize, out sizeProperty))
            {
                salesItem.Size = (string)sizeProperty.Value;
            }

            ProductProperty styleProperty;
            if (productProperties.TryGetValue(OrderMapper.ListingPropStyle, out styleProperty))
            {
                salesItem.Style = (string)styleProperty.Value;
            }

            ProductProperty configurationProperty;
            if (productProperties.TryGetValue(OrderMapper.ListingPropConfiguration, out configurationProperty))
            {
                salesItem.Configuration = (string)configurationProperty.Value;
            }
        }

        /// <summary>
        /// Returns the description of the matching delivery option, or else the id itself; for
        /// example, an unknown code "99" returns "99", and null or whitespace is returned
        /// unchanged.
        /// </summary>
        private static string GetDeliveryModeDescription(string deliveryModeId, IDictionary<string, DeliveryOption> deliveryOptionsDictionary)
        {
            string deliveryModeDescription = deliveryModeId;

            if (!string.IsNullOrWhiteSpace(deliveryModeId))
            {
                DeliveryOption deliveryOption = null;
                if (deliveryOptionsDictionary.TryGetValue(deliveryModeId, out deliveryOption))
                {
                    deliveryModeDescription = deliveryOption.Description;
                }
            }

            return deliveryModeDescription;
        }
    }
}
