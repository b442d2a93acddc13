/*
 * Turns commerce runtime product prices into ListingPrice view models. Each amount is kept both as
 * a raw value and as a currency string formatted with the culture from the configuration given at
 * construction. The collection overload sends each price through the single-price overload, so
 * both overloads share the same formatting and null handling.
 */
namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using CommerceModels = Microsoft.Dynamics.Commerce.Runtime.DataModel;

    /// <summary>
    /// Pricing mapper.
    /// </summary>
    public class PricingMapper
    {
        /// <summary>
        /// Read on every conversion, once for each formatted amount, so each string uses whatever
        /// culture the configuration reports at that moment.
        /// </summary>
        private IConfiguration configurationValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="PricingMapper" /> class.
        /// </summary>
        /// <param name="configuration">The configurations.</param>
        public PricingMapper(IConfiguration configuration)
        {
            // Not checked for null here; a null configuration only fails once a non-null price is
            // converted.
            this.configurationValue = configuration;
        }

        /// <summary>
        /// Gets the listing price for a product price.
        /// </summary>
        /// <param name="productPrice">The product price instance.</param>
        /// <returns>The listing price.</returns>
        internal ListingPrice ConvertToViewModel(CommerceModels.ProductPrice productPrice)
        {
            ListingPrice viewModel = null;

            // A null price gives a null view model rather than an empty one.
            if (productPrice != null)
            {
                viewModel = new ListingPrice();
                viewModel.ListingId = productPrice.ListingId;
                viewModel.ItemId = productPrice.ItemId;
                viewModel.InventoryDimensionId = productPrice.InventoryDimensionId;
                viewModel.BasePriceWithCurrency = Utilities.ToCurrencyString(productPrice.BasePrice, this.configurationValue.GetCurrentCulture());
                viewModel.BasePrice = productPrice.BasePrice;
                viewModel.TradeAgreementPriceWithCurrency = Utilities.ToCurrencyString(productPrice.TradeAgreementPrice, this.configurationValue.GetCurrentCulture());
                viewModel.TradeAgreementPrice = productPrice.TradeAgreementPrice;
                viewModel.AdjustedPriceWithCurrency = Utilities.ToCurrencyString(productPrice.AdjustedPrice, this.configurationValue.GetCurrentCulture());
                viewModel.AdjustedPrice = productPrice.AdjustedPrice;
                viewModel.CurrencyCode = productPrice.CurrencyCode;
                viewModel.UnitOfMeasure = productPrice.UnitOfMeasure;
                viewModel.ActiveDate = productPrice.ValidFrom.DateTime;
                // The discounted price is the adjusted price minus the discount amount: an
                // adjusted 20.00 with a 3.50 discount gives 16.50.
                viewModel.DiscountedPrice = productPrice.AdjustedPrice - productPrice.DiscountAmount;
                viewModel.DiscountedPriceWithCurrency = Utilities.ToCurrencyString(productPrice.AdjustedPrice - productPrice.DiscountAmount, this.configurationValue.GetCurrentCulture());
            }

            return viewModel;
        }

        /// <summary>
        /// Gets listing prices for a set of products.
        /// </summary>
        /// <param name="productPrices">The collection of product price instances.</param>
        /// <returns>The list of listing prices.</returns>
        internal Collection<ListingPrice> ConvertToViewModel(IEnumerable<CommerceModels.ProductPrice> productPrices)
        {
            // A null sequence returns null, while an empty sequence returns an empty collection.
            if (productPrices == null)
            {
                return null;
            }

            // ToList maps every price right away, and any null element becomes a null entry in the
            // result.
            return new Collection<ListingPrice>(productPrices.Select(i => this.ConvertToViewModel(i)).ToList());
        }
    }
}
