/*
 * Holds the result of downloading one engraving image: where it sits on the gang, the local file
 * path, its alias texts, layout settings and load or corruption flags. All properties are mutable.
 * Clone and ToString give a shallow copy and a JSON dump.
 */
using System.Text.Json;

namespace Belridor.Gulliver.Engraving
{
    /// <summary>
    /// EngravingDownloadedData having engraving positon number with respect to Gang, downloaded image path and corresponding aliastext
    /// </summary>
    public class EngravingDownloadedData : ICloneable
    {
        /// <summary>
        /// PositionNumber of engraving dowloaded data
        /// </summary>
        public int PostionNumber { get; set; }

        /// <summary>
        /// Collection of downloaded file path
        /// </summary>
        public string DownloadedImagePath { get; set; } = string.Empty;

        /// <summary>
        /// Collection of aliastext corresponding to the downloaded image path
        /// </summary>
        public IEnumerable<string> AliasText { get; set; } = new List<string>();

        /// <summary>
        /// Personalization id for the downloaded image
        /// </summary>
        public Guid PersonalizationId { get; set; }

        /// <summary>
        /// flag to notify is image load successfully
        /// </summary>
        public bool IsLoadingImage { get; set; }

        /// <summary>
        /// gets or sets gang number
        /// </summary>
        public int Gang { get; set; }

        /// <summary>
        /// Gets or sets style
        /// </summary>
        public string Style { get; set; } = String.Empty;

        /// <summary>
        /// Gets or sets font size
        /// </summary>
        public int FontSize { get; set; }

        /// <summary>
        /// Gets or sets vertical alignment
        /// </summary>
        public string VerticalAlignment { get; set; } = String.Empty;

        /// <summary>
        /// Gets or sets horizontal alignment
        /// </summary>
        public string HorizontalAlignment { get; set; } = String.Empty;

        /// <summary>
        /// Flag to notify present image is corrupted image or not.
        /// </summary>
        public bool IsCorrupted { get; set; }

        /// <summary>
        /// Method to clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone is shallow. The clone shares the same AliasText collection object
            // with the original, while the value-type and string properties are copied
            // independently.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Overriden method to return string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Serializes every public property with default System.Text.Json options. AliasText
            // becomes a JSON array and PersonalizationId a GUID string, which gives a readable log
            // form.
            return JsonSerializer.Serialize(this);
        }

    }
}
