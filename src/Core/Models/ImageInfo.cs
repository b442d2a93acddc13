namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    /// <summary>
    /// Represents an image.
    /// </summary>
    public class ImageInfo
    {
        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the alternative text.
        /// </summary>
        public string AltText { get; set; }
    }
}
