namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Makes tokens and ids.
    /// </summary>
    public static class TokenHelper
    {
        /// <summary>
        /// Generates a new unique transaction id, such as a cart id.
        /// </summary>
        /// <returns>The id.</returns>
        public static string GenerateTransactionId()
        {
            return Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
        }
    }
}
