// Stand-in for the Commerce Runtime: its exceptions and error codes.
namespace Microsoft.Dynamics.Commerce.Runtime
{
    using System;
    using System.Globalization;

    /// <summary>
    /// An error of the commerce runtime.
    /// </summary>
    public class CommerceRuntimeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommerceRuntimeException" /> class.
        /// </summary>
        /// <param name="errorResourceId">The error code.</param>
        /// <param name="message">The message.</param>
        public CommerceRuntimeException(string errorResourceId, string message)
            : base(message)
        {
            this.ErrorResourceId = errorResourceId;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public string ErrorResourceId { get; private set; }
    }

    /// <summary>
    /// Data that does not pass validation.
    /// </summary>
    public class DataValidationException : CommerceRuntimeException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataValidationException" /> class.
        /// </summary>
        /// <param name="errorResourceId">The error code.</param>
        /// <param name="messageFormat">The message format.</param>
        /// <param name="args">The format arguments.</param>
        public DataValidationException(string errorResourceId, string messageFormat, params object[] args)
            : base(errorResourceId, args.Length == 0 ? messageFormat : string.Format(CultureInfo.InvariantCulture, messageFormat, args))
        {
        }
    }

    /// <summary>
    /// A configuration that is missing or wrong.
    /// </summary>
    public class ConfigurationException : CommerceRuntimeException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationException" /> class.
        /// </summary>
        /// <param name="errorResourceId">The error code.</param>
        /// <param name="message">The message.</param>
        public ConfigurationException(string errorResourceId, string message)
            : base(errorResourceId, message)
        {
        }
    }

    /// <summary>
    /// Data validation error codes.
    /// </summary>
    public static class DataValidationErrors
    {
        /// <summary>
        /// The cart was not found.
        /// </summary>
        public const string CartNotFound = "Microsoft_Dynamics_Commerce_Runtime_CartNotFound";

        /// <summary>
        /// A quantity is not valid.
        /// </summary>
        public const string InvalidQuantity = "Microsoft_Dynamics_Commerce_Runtime_InvalidQuantity";

        /// <summary>
        /// A listing was not found.
        /// </summary>
        public const string ListingIdNotFound = "Microsoft_Dynamics_Commerce_Runtime_ListingIdNotFound";

        /// <summary>
        /// An object was not found.
        /// </summary>
        public const string ObjectNotFound = "Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound";
    }

    /// <summary>
    /// Configuration error codes.
    /// </summary>
    public static class ConfigurationErrors
    {
        /// <summary>
        /// The tender type configuration was not found.
        /// </summary>
        public const string UnableToFindTenderTypeConfig = "Microsoft_Dynamics_Commerce_Runtime_UnableToFindTenderTypeConfig";
    }
}
