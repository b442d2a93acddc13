namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using Dynamics.Commerce.Runtime;
    using Dynamics.Commerce.Runtime.Client;
    using Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    #region Mappers

    /// <summary>
    /// Loyalty data mapper class for converting data between Dynamics 365 Commerce and the eCommerce website.
    /// </summary>
    public static class LoyaltyMapper
    {
        #region Methods

        /// <summary>
        /// Convert a <c>LoyaltyCard</c> to LoyaltyCardViewModel.
        /// </summary>
        /// <param name="loyaltyCard">Dynamics 365 Commerce <c>LoyaltyCard</c> business entity.</param>
        /// <returns>Instance of <c>LoyaltyCard</c>.</returns>
        internal static LoyaltyCard ConvertToViewModel(Dynamics.Commerce.Runtime.DataModel.LoyaltyCard loyaltyCard)
        {
            // A null card maps to null instead of throwing. The collection overload therefore
            // places null entries in its output.
            if (loyaltyCard == null)
            {
                return null;
            }

            var loyaltyCardViewModel = new LoyaltyCard
            {
                CardNumber = loyaltyCard.CardNumber,
                CardTenderType = (LoyaltyCardTenderType)loyaltyCard.CardTenderType,
                CustomerAccount = loyaltyCard.CustomerAccount,
                LoyaltyGroups = ConvertToViewModel(loyaltyCard.LoyaltyGroups),
                PartyRecordId = loyaltyCard.PartyRecordId,
                RecordId = loyaltyCard.RecordId,
                RewardPoints = ConvertToViewModel(loyaltyCard.RewardPoints)
            };

            return loyaltyCardViewModel;
        }

        /// <summary>
        /// Convert a <c>ReadOnlyCollection<LoyaltyCard></c> to <c>ReadOnlyCollection<LoyaltyCardViewModel></c>.
        /// </summary>
        /// <param name="loyaltyCardCollection">Dynamics 365 Commerce collection of <c>LoyaltyCard</c> business entities.</param>
        /// <returns>Instance of collection of <c>LoyaltyCard</c>.</returns>
        internal static ReadOnlyCollection<LoyaltyCard> ConvertToViewModel(ReadOnlyCollection<Dynamics.Commerce.Runtime.DataModel.LoyaltyCard> loyaltyCardCollection)
        {
            // Map concrete enumerator into collection.
            var collection = new List<LoyaltyCard>();
            // The collection itself is not checked, so null throws NullReferenceException. Null
            // cards become null entries, and the count is preserved.
            foreach (var item in loyaltyCardCollection)
            {
                collection.Add(ConvertToViewModel(item));
            }

            // Only the read-only wrapper leaves this method, so the list cannot be changed
            // afterwards.
            return collection.AsReadOnly();
        }

        /// <summary>
        /// Convert a <c>LoyaltyGroup</c> to LoyaltyGroupViewModel.
        /// </summary>
        /// <param name="loyaltyGroup">Dynamics 365 Commerce <c>LoyaltyGroup</c> business entity.</param>
        /// <returns>Instance of <c>LoyaltyGroup</c>.</returns>
        internal static LoyaltyGroup ConvertToViewModel(Dynamics.Commerce.Runtime.DataModel.LoyaltyGroup loyaltyGroup)
        {
            // A null group maps to null, and the collection overload adds it as a null entry.
            if (loyaltyGroup == null)
            {
                return null;
            }

            var loyaltyGroupViewModel = new LoyaltyGroup
            {
                Description = loyaltyGroup.Description,
                LoyaltyCardTiers = ConvertToViewModel(loyaltyGroup.LoyaltyCardTiers),
                LoyaltyTiers = ConvertToViewModel(loyaltyGroup.LoyaltyTiers),
                Name = loyaltyGroup.Name,
                RecordId = loyaltyGroup.RecordId,
            };

            return loyaltyGroupViewModel;
        }

        /// <summary>
        /// Convert an <c>IList<LoyaltyGroup></c> to <c>Collection<LoyaltyGroupViewModel></c>.
        /// </summary>
        /// <param name="loyaltyGroupCollection">Dynamics 365 Commerce collection of <c>LoyaltyGroup</c> business entities.</param>
        /// <returns>Instance of collection of <c>LoyaltyGroup</c>.</returns>
        internal static Collection<LoyaltyGroup> ConvertToViewModel(IList<Dynamics.Commerce.Runtime.DataModel.LoyaltyGroup> loyaltyGroupCollection)
        {
            if (loyaltyGroupCollection == null)
            {
                throw new ArgumentNullException("loyaltyGroupCollection");
            }

            // Map concrete enumerator into collection.
            var collection = new Collection<LoyaltyGroup>();
            foreach (var item in loyaltyGroupCollection)
            {
                collection.Add(ConvertToViewModel(item));
            }

            return collection;
        }

        /// <summary>
        /// Convert a <c>LoyaltyCardTier</c> to <c>LoyaltyCardTierViewModel</c>.
        /// </summary>
        /// <param name="loyaltyCardTier">Dynamics 365 Commerce <c>LoyaltyCardTier</c> business entity.</param>
        /// <returns>Instance of <c>LoyaltyCardTier</c>.</returns>
        internal static LoyaltyCardTier ConvertToViewModel(Dynamics.Commerce.Runtime.DataModel.LoyaltyCardTier loyaltyCardTier)
        {
            if (loyaltyCardTier == null)
            {
                throw new ArgumentNullException("loyaltyCardTier");
            }

            // "d" with the invariant culture gives month/day/year with a two-digit month and day
            // and a four-digit year, and the time is dropped. The output is the same on every
            // host.
            string validFrom = string.Format(CultureInfo.InvariantCulture, "{0:d}", loyaltyCardTier.ValidFrom);
            string validTo = string.Format(CultureInfo.InvariantCulture, "{0:d}", loyaltyCardTier.ValidTo);
            var loyaltyCardTierViewModel = new LoyaltyCardTier
            {
                LoyaltyTierRecordId = loyaltyCardTier.LoyaltyTierRecordId,
                RecordId = loyaltyCardTier.RecordId,
                TierId = loyaltyCardTier.TierId,
                ValidFromFriendly = validFrom,
                ValidToFriendly = validTo,
            };

            return loyaltyCardTierViewModel;
        }

        /// <summary>
        /// Convert an <c>IList<LoyaltyCardTier></c> to <c>Collection<LoyaltyCardTierViewModel></c>.
        /// </summary>
        /// <param name="loyaltyCardTierCollection">Dynamics 365 Commerce collection of <c>LoyaltyCardTier</c> business entities.</param>
        /// <returns>Instance of collection of <c>LoyaltyCardTier</c>.</returns>
        internal static Collection<LoyaltyCardTier> ConvertToViewModel(IList<Dynamics.Commerce.Runtime.DataModel.LoyaltyCardTier> loyaltyCardTierCollection)
        {
            if (loyaltyCardTierCollection == null)
            {
                throw new ArgumentNullException("loyaltyCardTierCollection");
            }

            // Map concrete enumerator into collection.
            var collection = new Collection<LoyaltyCardTier>();
            // A null tier throws ArgumentNullException from the single-item overload. Reward
            // points are handled differently: null entries there are skipped.
            foreach (var item in loyaltyCardTierCollection)
            {
                collection.Add(ConvertToViewModel(item));
            }

            return collection;
        }

        /// <summary>
        /// Convert a <c>LoyaltyTier</c> to <c>LoyaltyTierViewModel</c>.
        /// </summary>
        /// <param name="loyaltyTier">Dynamics 365 Commerce <c>LoyaltyTier</c> business entity.</param>
        /// <returns>Instance of <c>LoyaltyTier</c>.</returns>
        internal static LoyaltyTier ConvertToViewModel(Dynamics.Commerce.Runtime.DataModel.LoyaltyTier loyaltyTier)
        {
            if (loyaltyTier == null)
            {
                throw new ArgumentNullException("loyaltyTier");
            }

            var loyaltyTierViewModel = new LoyaltyTier
            {
                Description = loyaltyTier.Description,
                RecordId = loyaltyTier.RecordId,
                TierId = loyaltyTier.TierId,
                TierLevel = loyaltyTier.TierLevel,
            };

            return loyaltyTierViewModel;
        }

        /// <summary>
        /// Convert an <c>IList<LoyaltyTier></c> to <c>Collection<LoyaltyTierViewModel></c>.
        /// </summary>
        /// <param name="loyaltyTierCollection">Dynamics 365 Commerce collection of <c>LoyaltyTier</c> business entities.</param>
        /// <returns>Instance of collection of <c>LoyaltyTier</c>.</returns>
        internal static Collection<LoyaltyTier> ConvertToViewModel(IList<Dynamics.Commerce.Runtime.DataModel.LoyaltyTier> loyaltyTierCollection)
        {
            if (loyaltyTierCollection == null)
            {
                throw new ArgumentNullException("loyaltyTierCollection");
            }

            // Map concrete enumerator into collection.
            var collection = new Collection<LoyaltyTier>();
            foreach (var item in loyaltyTierCollection)
            {
                collection.Add(ConvertToViewModel(item));
            }

            return collection;
        }

        /// <summary>
        /// Convert a <c>LoyaltyRewardPoint</c> to <c>LoyaltyRewardPointViewModel</c>.
        /// </summary>
        /// <param name="loyaltyRewardPoint">Dynamics 365 Commerce <c>LoyaltyRewardPoint</c> business entity.</param>
        /// <returns>Instance of <c>LoyaltyRewardPoint</c>.</returns>
        internal static LoyaltyRewardPoint ConvertToViewModel(Dynamics.Commerce.Runtime.DataModel.LoyaltyRewardPoint loyaltyRewardPoint)
        {
            if (loyaltyRewardPoint == null)
            {
                throw new ArgumentNullException("loyaltyRewardPoint");
            }

            var loyaltyRewardPointViewModel = new LoyaltyRewardPoint
            {
                ActivePoints = loyaltyRewardPoint.ActivePoints,
                Description = loyaltyRewardPoint.Description,
                ExpirationTimeValue = loyaltyRewardPoint.ExpirationTimeValue,
                ExpiredPoints = loyaltyRewardPoint.ExpiredPoints,
                IsRedeemable = loyaltyRewardPoint.IsRedeemable,
                IssuedPoints = loyaltyRewardPoint.IssuedPoints,
                RecordId = loyaltyRewardPoint.RecordId,
                RedeemRanking = loyaltyRewardPoint.RedeemRanking,
                RewardPointCurrency = loyaltyRewardPoint.RewardPointCurrency,
                RewardPointId = loyaltyRewardPoint.RewardPointId,
                RewardPointType = loyaltyRewardPoint.RewardPointType,
                UsedPoints = loyaltyRewardPoint.UsedPoints,
            };

            return loyaltyRewardPointViewModel;
        }

        /// <summary>
        /// Convert an <c>IList<LoyaltyRewardPoint></c> to <c>Collection<LoyaltyRewardPointViewModel></c>.
        /// </summary>
        /// <param name="loyaltyRewardPointCollection">Dynamics 365 Commerce collection of <c>LoyaltyRewardPoint</c> business entities.</param>
        /// <returns>Instance of collection of <c>LoyaltyRewardPoint</c>.</returns>
        internal static IList<LoyaltyRewardPoint> ConvertToViewModel(IList<Dynamics.Commerce.Runtime.DataModel.LoyaltyRewardPoint> loyaltyRewardPointCollection)
        {
            if (loyaltyRewardPointCollection == null)
            {
                throw new ArgumentNullException("loyaltyRewardPointCollection");
            }

            // Map concrete enumerator into collection.
            var collection = new Collection<LoyaltyRewardPoint>();
            foreach (var item in loyaltyRewardPointCollection)
            {
                // Null reward points are skipped, so the result can be shorter than the input.
                if (item != null)
                {
                    collection.Add(ConvertToViewModel(item));
                }
            }

            return collection;
        }

        /// <summary>
        /// Convert a <c>LoyaltyCardTransaction</c> to <c>LoyaltyCardTransactionViewModel</c>.
        /// </summary>
        /// <param name="loyaltyCardTransaction">Dynamics 365 Commerce <c>LoyaltyCardTransaction</c> business entity.</param>
        /// <returns>Instance of <c>LoyaltyCardTransaction</c>.</returns>
        internal static LoyaltyCardTransaction ConvertToViewModel(Dynamics.Commerce.Runtime.DataModel.LoyaltyCardTransaction loyaltyCardTransaction)
        {
            if (loyaltyCardTransaction == null)
            {
                throw new ArgumentNullException("loyaltyCardTransaction");
            }

            // The channel configuration is fetched once per transaction. The list overloads call
            // this method once per item.
            ChannelManager channelManager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
            string channelTimeZoneId = channelManager.GetChannelConfiguration().TimeZoneInfoId;

            DateTime entryDate;
            DateTime expirationDate;
            // A null, empty or whitespace time zone ID leaves both times as stored, with no
            // conversion from UTC.
            if (!string.IsNullOrWhiteSpace(channelTimeZoneId))
            {
                // Get the timezone info for the channel and use it to map time from UTC to channel timezone.
                TimeZoneInfo channelTimeZone = TimeZoneInfo.FindSystemTimeZoneById(channelTimeZoneId);
                // ConvertTimeFromUtc throws ArgumentException for a value whose Kind is Local. An
                // Unspecified Kind is treated as UTC.
                entryDate = TimeZoneInfo.ConvertTimeFromUtc(loyaltyCardTransaction.EntryDateTime, channelTimeZone);
                expirationDate = TimeZoneInfo.ConvertTimeFromUtc(loyaltyCardTransaction.ExpirationDate, channelTimeZone);
            }
            else
            {
                entryDate = loyaltyCardTransaction.EntryDateTime;
                expirationDate = loyaltyCardTransaction.ExpirationDate;
            }

            var loyaltyCardTransactionViewModel = new LoyaltyCardTransaction
            {
                ChannelName = loyaltyCardTransaction.ChannelName,
                EntryDate = entryDate.ToString(),
                EntryTime = entryDate.ToShortTimeString(),
                EntryTypeFriendly = loyaltyCardTransaction.EntryType.ToString(),
                ExpirationDateFriendly = expirationDate.ToString(),
                RewardPointAmountQuantity = loyaltyCardTransaction.RewardPointAmountQuantity,
                TransactionId = loyaltyCardTransaction.TransactionId,
            };

            return loyaltyCardTransactionViewModel;
        }

        /// <summary>
        /// Convert a <c>ReadOnlyCollection<LoyaltyCardTransaction></c> to <c>ReadOnlyCollection<LoyaltyCardTransactionViewModel></c>.
        /// </summary>
        /// <param name="loyaltyCardTransactions">Dynamics 365 Commerce collection of <c>LoyaltyCardTransaction</c> business entities.</param>
        /// <returns>Instance of collection of <c>ReadOnlyCollection<LoyaltyCardTransaction></c>.</returns>
        internal static ReadOnlyCollection<LoyaltyCardTransaction> ConvertToViewModel(ReadOnlyCollection<Dynamics.Commerce.Runtime.DataModel.LoyaltyCardTransaction> loyaltyCardTransactions)
        {
            // Map concrete enumerator into collection.
            var collection = new List<LoyaltyCardTransaction>();
            // A null list throws NullReferenceException, and a null item throws
            // ArgumentNullException from the single-item overload.
            foreach (var item in loyaltyCardTransactions)
            {
                collection.Add(ConvertToViewModel(item));
            }

            return collection.AsReadOnly();
        }

        /// <summary>
        /// Convert a <c>PageResult<LoyaltyCardTransaction></c> to <c>PageResult<LoyaltyCardTransactionViewModel></c>.
        /// </summary>
        /// <param name="pagedResult">Dynamics 365 Commerce paged collection of <c>LoyaltyCardTransaction</c> business entities.</param>
        /// <returns>Readonly collection of <c>LoyaltyCardTransaction</c>.</returns>
        internal static ReadOnlyCollection<LoyaltyCardTransaction> ConvertToViewModel(PagedResult<Dynamics.Commerce.Runtime.DataModel.LoyaltyCardTransaction> pagedResult)
        {
            // Only Results are mapped, so any paging information is not carried over. A null
            // pagedResult throws NullReferenceException.
            return ConvertToViewModel(pagedResult.Results);
        }

        #endregion Methods
    }

    #endregion
}
