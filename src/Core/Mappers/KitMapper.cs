namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Dynamics.Commerce.Runtime;
    using Dynamics.Commerce.Runtime.DataModel;
    using Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Storefront;

    /// <summary>
    /// Kit mapper.
    /// </summary>
    public class KitMapper
    {
        /// <summary>
        /// Image property key.
        /// </summary>
        private const string PropertyKeyImage = "Image";

        /// <summary>
        /// Configuration value.
        /// </summary>
        private IConfiguration configurationValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="KitMapper"/> class.
        /// </summary>
        /// <param name="configuration">Storefront configuration containing information about current user.</param>
        public KitMapper(IConfiguration configuration)
        {
            // The configuration is stored without a null check. It is read only when a component
            // has a nonzero charge.
            configurationValue = configuration;
        }

        /// <summary>
        /// Populates kit item details.
        /// </summary>
        /// <param name="transactionItems">Sales order item.</param>
        /// <param name="productDetails">Product details.</param>
        /// <param name="searchEngine">Search engine instance.</param>
        public virtual void PopulateKitItemDetails(IEnumerable<Models.TransactionItem> transactionItems, IEnumerable<Product> productDetails, ISearchEngine searchEngine)
        {
            if (transactionItems == null)
            {
                throw new ArgumentNullException("transactionItems");
            }

            if (productDetails == null)
            {
                throw new ArgumentNullException("productDetails");
            }

            if (searchEngine == null)
            {
                throw new ArgumentNullException("searchEngine");
            }

            // Every transaction item is tested against every kit master. An item that matches
            // variants of two kits ends up with the components of the later kit, because
            // KitComponents is rebuilt each time.
            foreach (Product kitProductMaster in productDetails.Where(p => p.IsKit))
            {
                foreach (Models.TransactionItem transactionItem in transactionItems)
                {
                    // The lookup is built per item and used only for that item's components.
                    Dictionary<long, long> variantToMasterLookup = new Dictionary<long, long>();
                    long cartItemId = transactionItem.ProductId; // Product is resolved for existing cart line, this will be effective variant product.
                    // SingleOrDefault throws InvalidOperationException if two variants of the kit
                    // share this ID. A kit master must have CompositionInformation with
                    // VariantInformation.
                    ProductVariant variant = kitProductMaster.CompositionInformation.VariantInformation.Variants.Where((ProductVariant v) => v.DistinctProductVariantId == cartItemId).SingleOrDefault();

                    if (variant != null)
                    {
                        transactionItem.ItemType = TransactionItemType.Kit;
                        // Any components set before are replaced, not merged.
                        transactionItem.KitComponents = new Collection<Models.TransactionItem>();

                        // The indexer throws KeyNotFoundException if the matched variant has no
                        // entry in the component map.
                        ICollection<KitComponentKey> kitComponentKeys = kitProductMaster.CompositionInformation.KitDefinition.IndexedKitVariantToComponentMap[cartItemId].KitComponentKeyList;
                        foreach (KitComponentKey kitComponent in kitComponentKeys)
                        {
                            Models.TransactionItem kitTransactionItem = new Models.TransactionItem
                            {
                                ProductId = kitComponent.DistinctProductId,
                                LineId = kitComponent.KitLineIdentifier.ToString()
                            };

                            // Grab the component product from the catalog
                            bool isSearchByAlternateIdEnabled = true;
                            // The flag is always true here.
                            IDictionary<string, object> listingProperties = searchEngine.GetListingProperties(isSearchByAlternateIdEnabled, kitComponent.DistinctProductId, searchEngine.PathSearchPropertyName);
                            // When no listing is found the inactive-link URL is used. A listing
                            // without the path property leaves ProductUrl unset.
                            if (listingProperties != null)
                            {
                                object url;
                                if (listingProperties.TryGetValue(searchEngine.PathSearchPropertyName, out url))
                                {
                                    // This cast throws InvalidCastException if the stored value is
                                    // not a string.
                                    kitTransactionItem.ProductUrl = (string)url;
                                }
                            }
                            else
                            {                                
                                kitTransactionItem.ProductUrl = Utilities.InactiveLinkUrl;
                            }

                            Product componentProductMaster = null;
                            // Both variables are declared inside the loop, so each component
                            // starts unresolved. componentVariant is set only by the variant
                            // search, so a match on a master always gives empty Size, Style and
                            // Color.
                            ProductVariant componentVariant = null;

                            // Added binded master check, to make compatible with scenario where we add variant like TVs and StereoComponent.
                            // Try to find component by master id.
                            componentProductMaster = productDetails.Where(p => p.RecordId == kitComponent.DistinctProductId).FirstOrDefault();

                            if (componentProductMaster == null)
                            {
                                // Try to find component by variant id.
                                foreach (var eachProductMaster in productDetails)
                                {
                                    if (eachProductMaster.CompositionInformation != null)
                                    {
                                        // Products without CompositionInformation are skipped, but
                                        // any product that has it must also have
                                        // VariantInformation.
                                        var variants = eachProductMaster.CompositionInformation.VariantInformation.Variants;
                                        componentVariant = variants.Where((ProductVariant v) => v.DistinctProductVariantId == kitComponent.DistinctProductId).SingleOrDefault();

                                        if (componentVariant != null)
                                        {
                                            componentProductMaster = eachProductMaster;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Cannot proceed without Master metadata, dump an error.
                            if (componentProductMaster == null)
                            {
                                // Throwing here aborts the whole call. Items and components
                                // handled before this point keep the changes already made to them.
                                throw new DataValidationException(DataValidationErrors.ListingIdNotFound, "Provided product {0} could not be resolved into product details.", kitComponent.DistinctProductId);
                            }

                            // Add variant to distinct master to establish relationship to component definition.
                            if (!variantToMasterLookup.ContainsKey(kitComponent.DistinctProductId))
                            {
                                variantToMasterLookup.Add(kitComponent.DistinctProductId, componentProductMaster.RecordId);
                            }

                            // Map common component data.
                            kitTransactionItem.ProductName = componentProductMaster.ProductName;
                            kitTransactionItem.ProductNumber = componentProductMaster.ProductNumber;
                            kitTransactionItem.Description = componentProductMaster.Description;
                            kitTransactionItem.Image = this.GetKitComponentImageData(kitComponent.DistinctProductId, componentProductMaster, searchEngine);

                            // Map kit variant specific data.
                            if (componentVariant != null)
                            {
                                kitTransactionItem.Size = componentVariant.Size;
                                kitTransactionItem.Style = componentVariant.Style;
                                kitTransactionItem.Color = componentVariant.Color;
                            }
                            else
                            {
                                kitTransactionItem.Size = string.Empty;
                                kitTransactionItem.Style = string.Empty;
                                kitTransactionItem.Color = string.Empty;
                            }

                            // Push component up to Sales order item.
                            transactionItem.KitComponents.Add(kitTransactionItem);
                        }

                        // Last step is to update component / master related data from static component definition.
                        this.PopulateComponentLevelPropertiesFromKitDefinition(transactionItem, kitProductMaster, variantToMasterLookup);
                    }
                }
            }
        }

        /// <summary>
        /// Gets kit component image details.
        /// </summary>
        /// <param name="kitComponentProductId">Component product ID.</param>
        /// <param name="kitComponentProductMaster">Component product master.</param>
        /// <param name="searchEngine">Search engine instance.</param>
        /// <returns>Image info.</returns>
        protected virtual ImageInfo GetKitComponentImageData(long kitComponentProductId, Product kitComponentProductMaster, ISearchEngine searchEngine)
        {
            if (kitComponentProductMaster == null)
            {
                throw new ArgumentNullException("kitComponentProductMaster");
            }

            if (searchEngine == null)
            {
                throw new ArgumentNullException("searchEngine");
            }

            ImageInfo imageResult = new ImageInfo();

            // Get image metadata for common kit component and process into view model.
            ProductPropertyDictionary indexedPropertyDictionary = kitComponentProductMaster.GetIndexedProperties(kitComponentProductId, CrtUtilities.GetChannelDefaultCulture().Name);
            ProductProperty productProperty = null;

            // First try to find component, reusing master image if one is not present.
            if (indexedPropertyDictionary.TryGetValue(PropertyKeyImage, out productProperty) && productProperty != null)
            {
                RichMediaLocations richMediaLocations = productProperty.Value as RichMediaLocations;
                imageResult = searchEngine.UpdateProductImageData(richMediaLocations);
            }

            return imageResult;
        }

        /// <summary>
        /// Populates component level properties from kit definition.
        /// </summary>
        /// <param name="transactionItem">Sales order item.</param>
        /// <param name="kitProductMaster">Kit definition product definition.</param>
        /// <param name="variantToMasterLookup">Variant to master lookup table.</param>
        protected virtual void PopulateComponentLevelPropertiesFromKitDefinition(Models.TransactionItem transactionItem, Product kitProductMaster, Dictionary<long, long> variantToMasterLookup)
        {
            if (transactionItem == null)
            {
                throw new ArgumentNullException("cartItem");
            }

            if (kitProductMaster == null)
            {
                throw new ArgumentNullException("kitProductMaster");
            }

            if (variantToMasterLookup == null)
            {
                throw new ArgumentNullException("variantToMasterLookup");
            }

            IEnumerable<KitLineDefinition> kitLineItems = kitProductMaster.CompositionInformation.KitDefinition.KitLineDefinitions;
            foreach (Models.TransactionItem kitItem in transactionItem.KitComponents)
            {
                // LineId holds KitLineIdentifier written as text by PopulateKitItemDetails, so
                // this parse recovers that identifier.
                long currentKitLineId = Convert.ToInt64(kitItem.LineId);
                long kitProductId = kitItem.ProductId;
                // Single throws InvalidOperationException unless exactly one kit line has this
                // identifier.
                KitLineDefinition currentKitLine = kitLineItems.Where((KitLineDefinition k) => k.KitLineIdentifier == currentKitLineId).Single();
                KitLineProductPropertyDictionary componentProductPropertiesLookup = currentKitLine.IndexedComponentProperties;
                KitLineProductProperty kitLineProperties = null;

                // First look to see if our component exists directly in lookup.
                // This will be the case if component is in lookup as variant or if variant specific settings exist for kit.
                // Otherwise we fallback to masters and finally exception if that fails.
                if (componentProductPropertiesLookup.TryGetValue(kitProductId, out kitLineProperties))
                {
                    // If Quantity is fractional, Convert.ToInt32 rounds to the nearest integer
                    // with ties to even, so 2.5 becomes 2. A value outside the int range throws
                    // OverflowException.
                    kitItem.Quantity = Convert.ToInt32(kitLineProperties.Quantity);
                    kitItem.PriceWithCurrency = this.GetKitComponentPriceCurrencyString(kitLineProperties.Charge);
                }
                else
                {
                    // It is possible that the kit item provided was a variant ID,
                    // however kit properties are defined to a master instead.
                    long componentMasterIdentifier = variantToMasterLookup[kitProductId];
                    if (componentProductPropertiesLookup.TryGetValue(componentMasterIdentifier, out kitLineProperties))
                    {
                        kitItem.Quantity = Convert.ToInt32(kitLineProperties.Quantity);
                        kitItem.PriceWithCurrency = this.GetKitComponentPriceCurrencyString(kitLineProperties.Charge);
                    }
                    else
                    {
                        // All hope lost...
                        throw new DataValidationException(DataValidationErrors.ListingIdNotFound, "Unable to find component properties for component {0} at kit line {1}.", kitItem.ProductId, kitItem.LineId);
                    }
                }
            }
        }

        /// <summary>
        /// Gets price with currency string.
        /// </summary>
        /// <param name="amount">Amount.</param>
        /// <returns>Component price.</returns>
        protected string GetKitComponentPriceCurrencyString(decimal amount)
        {
            string componentPrice = Resources.Included;

            // A zero charge shows the Included text instead of a price. For example, 0 gives
            // Included, while 12.5 is formatted as currency in the current culture.
            if (amount != decimal.Zero)
            {
                componentPrice = Utilities.ToCurrencyString(amount, this.configurationValue.GetCurrentCulture());
            }

            return componentPrice;
        }
    }
}
