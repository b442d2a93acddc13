// Stand-in for the Commerce Runtime: the product entities of its data model.
namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// How much of an entity a search fills.
    /// </summary>
    public enum CommerceEntityDataLevel
    {
        /// <summary>
        /// The minimal level.
        /// </summary>
        Minimal,

        /// <summary>
        /// The extended level.
        /// </summary>
        Extended,

        /// <summary>
        /// The complete level.
        /// </summary>
        Complete
    }

    /// <summary>
    /// A product of the channel: a plain product, or a master with variants (a kit is a master).
    /// </summary>
    public class Product
    {
        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the product number.
        /// </summary>
        public string ProductNumber { get; set; }

        /// <summary>
        /// Gets or sets the product name.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the product is a kit.
        /// </summary>
        public bool IsKit { get; set; }

        /// <summary>
        /// Gets a value indicating whether the product has variants.
        /// </summary>
        public bool IsMasterProduct
        {
            get
            {
                return this.CompositionInformation != null;
            }
        }

        /// <summary>
        /// Gets or sets the variants and kit definition; null for a plain product.
        /// </summary>
        public ProductCompositionInformation CompositionInformation { get; set; }

        /// <summary>
        /// Gets or sets the ids of the categories that hold the product.
        /// </summary>
        public IList<long> CategoryIds { get; set; } = new List<long>();

        /// <summary>
        /// Gets or sets the translated properties (such as Image), by culture name.
        /// </summary>
        public IDictionary<string, ProductPropertyDictionary> IndexedProperties { get; set; } = new Dictionary<string, ProductPropertyDictionary>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Gets the product's properties in a culture: its name, description and translated properties.
        /// </summary>
        /// <param name="cultureName">The culture name.</param>
        /// <returns>The properties.</returns>
        public ProductPropertyDictionary GetIndexedProperties(string cultureName)
        {
            var properties = new ProductPropertyDictionary();
            properties["ProductName"] = new ProductProperty { Value = this.ProductName };
            properties["Description"] = new ProductProperty { Value = this.Description };
            ProductPropertyDictionary translated;
            if (this.IndexedProperties.TryGetValue(cultureName, out translated))
            {
                foreach (var property in translated)
                {
                    properties[property.Key] = property.Value;
                }
            }

            return properties;
        }

        /// <summary>
        /// Gets the properties of one of the product's variants: the product's, with the variant's dimensions.
        /// </summary>
        /// <param name="variantId">The variant id.</param>
        /// <param name="cultureName">The culture name.</param>
        /// <returns>The properties.</returns>
        public ProductPropertyDictionary GetIndexedProperties(long variantId, string cultureName)
        {
            ProductPropertyDictionary properties = this.GetIndexedProperties(cultureName);
            ProductVariant variant;
            if (this.CompositionInformation != null && this.CompositionInformation.VariantInformation.IndexedVariants.TryGetValue(variantId, out variant))
            {
                properties["Color"] = new ProductProperty { Value = variant.Color };
                properties["Size"] = new ProductProperty { Value = variant.Size };
                properties["Style"] = new ProductProperty { Value = variant.Style };
                properties["Configuration"] = new ProductProperty { Value = variant.Configuration };
            }

            return properties;
        }
    }

    /// <summary>
    /// The variants and kit definition of a master product.
    /// </summary>
    public class ProductCompositionInformation
    {
        /// <summary>
        /// Gets or sets the variants.
        /// </summary>
        public ProductVariantInformation VariantInformation { get; set; } = new ProductVariantInformation();

        /// <summary>
        /// Gets or sets the kit definition of a kit.
        /// </summary>
        public KitDefinition KitDefinition { get; set; }
    }

    /// <summary>
    /// The variants of a master product.
    /// </summary>
    public class ProductVariantInformation
    {
        /// <summary>
        /// Gets or sets the variants.
        /// </summary>
        public IList<ProductVariant> Variants { get; set; } = new List<ProductVariant>();

        /// <summary>
        /// Gets the variants by their distinct product variant id.
        /// </summary>
        public IDictionary<long, ProductVariant> IndexedVariants
        {
            get
            {
                return this.Variants.ToDictionary(v => v.DistinctProductVariantId);
            }
        }
    }

    /// <summary>
    /// A variant of a master product.
    /// </summary>
    public class ProductVariant
    {
        /// <summary>
        /// Gets or sets the distinct product variant id.
        /// </summary>
        public long DistinctProductVariantId { get; set; }

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the inventory dimension id.
        /// </summary>
        public string InventoryDimensionId { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public string Size { get; set; }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        public string Style { get; set; }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        public string Configuration { get; set; }
    }

    /// <summary>
    /// The definition of a kit: its lines and the components of each kit variant.
    /// </summary>
    public class KitDefinition
    {
        /// <summary>
        /// Gets or sets the kit lines.
        /// </summary>
        public IList<KitLineDefinition> KitLineDefinitions { get; set; } = new List<KitLineDefinition>();

        /// <summary>
        /// Gets or sets the components of each kit variant, by variant id.
        /// </summary>
        public IDictionary<long, KitVariantContent> IndexedKitVariantToComponentMap { get; set; } = new Dictionary<long, KitVariantContent>();
    }

    /// <summary>
    /// The components of one kit variant.
    /// </summary>
    public class KitVariantContent
    {
        /// <summary>
        /// Gets or sets the component keys.
        /// </summary>
        public ICollection<KitComponentKey> KitComponentKeyList { get; set; } = new List<KitComponentKey>();
    }

    /// <summary>
    /// The component chosen at one kit line.
    /// </summary>
    public class KitComponentKey
    {
        /// <summary>
        /// Gets or sets the kit line id.
        /// </summary>
        public long KitLineIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the component's product or variant id.
        /// </summary>
        public long DistinctProductId { get; set; }
    }

    /// <summary>
    /// A line of a kit and the products it may hold.
    /// </summary>
    public class KitLineDefinition
    {
        /// <summary>
        /// Gets or sets the kit line id.
        /// </summary>
        public long KitLineIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the properties of each product the line may hold.
        /// </summary>
        public KitLineProductPropertyDictionary IndexedComponentProperties { get; set; } = new KitLineProductPropertyDictionary();
    }

    /// <summary>
    /// Kit line product properties by product id.
    /// </summary>
    public class KitLineProductPropertyDictionary : Dictionary<long, KitLineProductProperty>
    {
    }

    /// <summary>
    /// A product at a kit line.
    /// </summary>
    public class KitLineProductProperty
    {
        /// <summary>
        /// Gets or sets the kit line id.
        /// </summary>
        public long KitLineIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        public long ProductId { get; set; }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Gets or sets the extra charge of the component.
        /// </summary>
        public decimal Charge { get; set; }
    }

    /// <summary>
    /// Product properties by name.
    /// </summary>
    public class ProductPropertyDictionary : Dictionary<string, ProductProperty>
    {
    }

    /// <summary>
    /// A product property.
    /// </summary>
    public class ProductProperty
    {
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// Where a product's image is.
    /// </summary>
    public class RichMediaLocations
    {
        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the alternative text.
        /// </summary>
        public string AltText { get; set; }
    }

    /// <summary>
    /// A category of the channel.
    /// </summary>
    public class Category
    {
        /// <summary>
        /// Gets or sets the record id.
        /// </summary>
        public long RecordId { get; set; }
    }

    /// <summary>
    /// What a product search looks for.
    /// </summary>
    public class ProductSearchCriteria
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductSearchCriteria" /> class.
        /// </summary>
        /// <param name="channelId">The channel id (the runtime has one channel).</param>
        public ProductSearchCriteria(long channelId)
        {
        }

        /// <summary>
        /// Gets or sets the product or variant ids.
        /// </summary>
        public IList<long> Ids { get; set; }

        /// <summary>
        /// Gets or sets the category ids.
        /// </summary>
        public IList<long> CategoryIds { get; set; }

        /// <summary>
        /// Gets or sets the data level.
        /// </summary>
        public CommerceEntityDataLevel DataLevel { get; set; }
    }

    /// <summary>
    /// Paging settings of a query.
    /// </summary>
    public class QueryResultSettings
    {
    }

    /// <summary>
    /// The price of a product.
    /// </summary>
    public class ProductPrice
    {
        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        public long ListingId { get; set; }

        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Gets or sets the inventory dimension id of a variant.
        /// </summary>
        public string InventoryDimensionId { get; set; }

        /// <summary>
        /// Gets or sets the base price.
        /// </summary>
        public decimal BasePrice { get; set; }

        /// <summary>
        /// Gets or sets the trade agreement price.
        /// </summary>
        public decimal TradeAgreementPrice { get; set; }

        /// <summary>
        /// Gets or sets the adjusted price, that a cart line takes.
        /// </summary>
        public decimal AdjustedPrice { get; set; }

        /// <summary>
        /// Gets or sets the discount on the adjusted price.
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Gets or sets the currency code.
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Gets or sets the unit of measure.
        /// </summary>
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// Gets or sets the start of validity.
        /// </summary>
        public DateTimeOffset ValidFrom { get; set; }
    }

    /// <summary>
    /// The quantity of a product available in the channel.
    /// </summary>
    public class ProductAvailableQuantity
    {
        /// <summary>
        /// Gets or sets the product id.
        /// </summary>
        public long ListingId { get; set; }

        /// <summary>
        /// Gets or sets the available quantity.
        /// </summary>
        public decimal AvailableQuantity { get; set; }
    }
}
