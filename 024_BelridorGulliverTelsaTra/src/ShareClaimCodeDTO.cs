/*
 * Value type holding a share passcode, with == and != that compare only the passcode. Because it
 * is a struct, a default instance has a null passcode.
 */
namespace Belridor.Gulliver.TelsaTra
{
using Newtonsoft.Json;

    /// <summary>
    /// Provides the model for a Project sharing Claim code.
    /// </summary>
    public struct ShareClaimCodeDTO
    {
        /// <summary>
        /// The code required to gain access to an outstanding share that was created by the owner
        /// of an entity aka 'the passcode'
        /// </summary>
        [JsonProperty("passcode")]
        public string Passcode
        {
            get; set;
        }

        /// <summary>
        /// string.Equals compares ordinally and is case-sensitive; two null passcodes compare
        /// equal, while a null and an empty one do not.
        /// </summary>
        public static bool operator == (ShareClaimCodeDTO c1, ShareClaimCodeDTO c2)
        {
            return string.Equals(c1.Passcode, c2.Passcode);
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(ShareClaimCodeDTO c1, ShareClaimCodeDTO c2)
        {
           return !(c1 == c2);
        }
    }
}
