namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Represents the class for mapping SDK data model data to Commerce data model data.
    /// </summary>
    public static class CheckoutMapper
    {
        /// <summary>
        /// Converts the gift card to gift card information model.
        /// </summary>
        /// <param name="giftCard">The gift card.</param>
        /// <returns>The gift card information.</returns>
        internal static GiftCardInformation ConvertToViewModel(Commerce.Runtime.DataModel.GiftCard giftCard)
        {
            // Only this overload checks its argument, so a null gift card fails with
            // ArgumentNullException instead of a NullReferenceException on the first property
            // read.
            if (giftCard == null)
            {
                throw new ArgumentNullException("giftCard");
            }

            // The display string is built from the same Balance value, so the number and its text
            // always match.
            return new GiftCardInformation
            {
                GiftCardId = giftCard.Id,
                Balance = giftCard.Balance,
                BalanceWithCurrency = Utilities.ToCurrencyString(giftCard.Balance),
                CurrencyCode = giftCard.BalanceCurrencyCode
            };
        }

        /// <summary>
        /// Converts the line delivery preference.
        /// </summary>
        /// <param name="lineDeliveryPreference">The line delivery preference.</param>
        /// <returns>The line delivery preference.</returns>
        internal static Models.LineDeliveryPreference ConvertToViewModel(Commerce.Runtime.DataModel.LineDeliveryPreference lineDeliveryPreference)
        {
            // A null preference fails here with a NullReferenceException; there is no null check.
            Models.LineDeliveryPreference lineDeliveryPreferenceViewModel = new Models.LineDeliveryPreference()
            {
                LineId = lineDeliveryPreference.LineId
            };

            lineDeliveryPreferenceViewModel.DeliveryPreferenceTypes = ConvertToViewModel(lineDeliveryPreference.DeliveryPreferenceTypes);

            return lineDeliveryPreferenceViewModel;
        }

        /// <summary>
        /// Converts the line delivery preferences.
        /// </summary>
        /// <param name="lineDeliveryPreferences">The line delivery preferences.</param>
        /// <returns>The line delivery preferences</returns>
        internal static IEnumerable<Models.LineDeliveryPreference> ConvertToViewModel(IEnumerable<Commerce.Runtime.DataModel.LineDeliveryPreference> lineDeliveryPreferences)
        {
            // The results go into a list built right away, so the view model holds a fixed copy
            // and does not enumerate the source again later.
            var lineDeliveryPreferenceViewModel = new List<Models.LineDeliveryPreference>();

            // A null sequence throws NullReferenceException here; an empty one gives an empty
            // list.
            foreach (var lineDeliveryPreference in lineDeliveryPreferences)
            {
                lineDeliveryPreferenceViewModel.Add(ConvertToViewModel(lineDeliveryPreference));
            }

            return lineDeliveryPreferenceViewModel;
        }

        /// <summary>
        /// Converts cart delivery preferences data model to the corresponding view model.
        /// </summary>
        /// <param name="dataModelCartDeliveryPreference">The cart delivery preferences data model.</param>
        /// <returns>The cart delivery preference view model.</returns>
        internal static Models.CartDeliveryPreferences ConvertToViewModel(Commerce.Runtime.DataModel.CartDeliveryPreferences dataModelCartDeliveryPreference)
        {
            // A null argument throws NullReferenceException here, and a null header or line
            // collection throws in the overload it is passed to.
            var cartDeliveryPreferencesViewModel = new Models.CartDeliveryPreferences()
            {
                HeaderDeliveryPreferenceTypes = ConvertToViewModel(dataModelCartDeliveryPreference.HeaderDeliveryPreferenceTypes),
                LineDeliveryPreferences = ConvertToViewModel(dataModelCartDeliveryPreference.LineDeliveryPreferences)
            };

            return cartDeliveryPreferencesViewModel;
        }

        /// <summary>
        /// Converts the delivery preference types.
        /// </summary>
        /// <param name="deliveryPreferenceTypes">The delivery preference types.</param>
        /// <returns>The view model.</returns>
        internal static IEnumerable<Models.DeliveryPreferenceType> ConvertToViewModel(IEnumerable<Commerce.Runtime.DataModel.DeliveryPreferenceType> deliveryPreferenceTypes)
        {
            // The results are copied into a list right away, as with the line preferences above.
            var deliveryPreferenceTypesViewModel = new List<Models.DeliveryPreferenceType>();

            foreach (var deliveryPreferenceType in deliveryPreferenceTypes)
            {
                deliveryPreferenceTypesViewModel.Add((Models.DeliveryPreferenceType)deliveryPreferenceType);
            }

            return deliveryPreferenceTypesViewModel;
        }
    }
}
