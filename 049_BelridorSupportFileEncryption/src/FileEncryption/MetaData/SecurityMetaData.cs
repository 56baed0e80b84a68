/*
 * One index entry per encrypted file: the wrapped key, the IV, the original name and the
 * encryption type. Strings start empty rather than null, and Type stays null until set. Filename
 * is kept out of the JSON because it becomes the entry's dictionary key.
 */
using Newtonsoft.Json;

namespace Belridor.SupportFileEncryption.FileEncryption.MetaData
{
    public class SecurityMetaData
    {
        private const string fileEncryptionTypePropertyName = "Type";

        private const string initializationVectorPropertyName = "IV";

        private const string keyPropertyName = "Key";

        private const string originalFileNamePropertyName = "OriginalName";

        public SecurityMetaData()
        {
            this.IV = string.Empty;
            this.Key = string.Empty;
            this.OriginalName = string.Empty;
        }

        public FileEncryptionType? Type { get; set; }

        [JsonIgnore]
        public string Filename { get; set; } = null!;

        public string IV { get; set; }

        public string Key { get; set; }

        public string OriginalName { get; set; }
    }
}
