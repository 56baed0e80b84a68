/*
 * Collects the entries for all encrypted files and writes them as a single JSON index. The outer
 * dictionary holds one ENC_DICT entry that shares the inner dictionary, so entries added later
 * appear in it without adding them again. The output has the shape {"ENC_DICT": {file name: {Type,
 * IV, Key, OriginalName}}}.
 */
using Newtonsoft.Json;

namespace Belridor.SupportFileEncryption.FileEncryption.MetaData
{
    public class SecurityMetaDataCollection
    {
        private const string dictionaryPropertyName = "ENC_DICT";

        private const string fileName = "SecurityMetaData.json";

        private IDictionary<string, IDictionary<string, SecurityMetaData>> allSecurityMetaDataDict;

        private IDictionary<string, SecurityMetaData> innerSecurityMetaDataDict;

        public SecurityMetaDataCollection()
        {
            this.allSecurityMetaDataDict = new Dictionary<string, IDictionary<string, SecurityMetaData>>();
            this.innerSecurityMetaDataDict = new Dictionary<string, SecurityMetaData>();

            this.allSecurityMetaDataDict.Add(dictionaryPropertyName, this.innerSecurityMetaDataDict);
        }

        public void AddSecurityMetaData(SecurityMetaData oneSecurityMetaData)
        {
            // An entry with no Filename is skipped without notice, and a repeated Filename makes
            // Dictionary.Add throw ArgumentException.
            if (!string.IsNullOrWhiteSpace(oneSecurityMetaData.Filename))
            {
                this.innerSecurityMetaDataDict.Add(oneSecurityMetaData.Filename, oneSecurityMetaData);
            }
        }

        /// <summary>
        /// The argument is a directory that must already exist. The file name is fixed, and an
        /// index already there is overwritten.
        /// </summary>
        public void Write(string securityMetaDataFilePath)
        {
            JsonSerializer serializer = new JsonSerializer();

            using (StreamWriter sw = new StreamWriter(Path.Combine(securityMetaDataFilePath, fileName)))
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                serializer.Serialize(writer, this.allSecurityMetaDataDict);
            }
        }
    }
}
