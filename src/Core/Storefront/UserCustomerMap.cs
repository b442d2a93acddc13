namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront
{
    using System;

    /// <summary>
    /// The customer account that a signed-in user is.
    /// </summary>
    public class UserCustomerMap
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the customer account number.
        /// </summary>
        public string CustomerId { get; set; }

        /// <summary>
        /// Gets or sets when the customer was verified.
        /// </summary>
        public DateTime CustomerVerifiedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public UserCustomerMapStatus Status { get; set; }
    }
}
