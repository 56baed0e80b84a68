/*
 * Models a signed whitelist as a JWT string, plus a payload shape made of serial numbers with
 * LOOBK values, an iat value and a schema version, which can be rendered as text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class SignedWhiteList
    {
        public string JWT { get; set; }
    }

    public class WhiteListPublicKey
    {
        public string LOOBK { get; set; }
        public string SerialNumber { get; set; }
    }

    public class WhiteListSignatureJWTPayload
    {
        public IList<WhiteListPublicKey> WhiteListPublicKeys { get; set; }
        public long iat { get; set; }
        public string SchemaVersion { get; set; }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            try
            {
                // A null WhiteListPublicKeys list throws before anything is appended, so the catch
                // yields an empty string.
                foreach (var loobk   in WhiteListPublicKeys)
                {
                    // Only whether each LOOBK is empty is written, never its value.
                    var temp = string.IsNullOrEmpty(loobk?.LOOBK) ? "LOOBKEY IS NULL" : "LOOBKEY IS NOT NULL";
                    sb.AppendLine($"LoobKey: {temp} SerialNumber: {loobk?.SerialNumber}" );
                }
                sb.Append($"SchemaVersion: {this.SchemaVersion}" );
            }
            catch
            {

            }
            return sb.ToString();
        }
    }
}
