/*
 * Request to create a share code, made from a code type and a role name. Equals and GetHashCode
 * both use only those two values, so two requests with the same pair count as equal and hash
 * alike, for example as dictionary keys.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Provides the model for a Project sharing create code request.
    /// </summary>
    public class ShareCreateCodeDTO
    {

        /// <summary>
        /// Both values must be supplied up front; there is no parameterless constructor.
        /// </summary>
        public ShareCreateCodeDTO(CodeType codeType, ShareRoleName roleName)
        {
            CodeType = codeType;
            RoleName = roleName;
        }

        /// <summary>
        /// The type of code to create.
        /// </summary>
        [JsonProperty("codeType")]
        public CodeType CodeType
        {
            set;
            get;
        }

        /// <summary>
        /// The role granted through the share.
        /// </summary>
        [JsonProperty("roleName")]
        public ShareRoleName RoleName
        {
            set;
            get;
        }

        /// <summary>
        /// Compares the code type and role name.
        /// </summary>
        /// <param name="obj">
        /// an object
        /// </param>
        /// <returns>
        /// true if the dependent properties match, else false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Rejects null and any other type before casting.
            if ((obj is ShareCreateCodeDTO) == false)
            {
                return false;
            }
            // Reference check that returns early for the same instance.
            if (obj == this)
            {
                return true;
            }
            var that = (ShareCreateCodeDTO) obj;
            // CodeType uses the enum ==, while object.Equals boxes RoleName and compares its
            // value.
            return CodeType == that.CodeType && object.Equals(RoleName, that.RoleName);
        }

        public override int GetHashCode()
        {
            // Example: if the code type hashes to 2 and the role to 3, the result is (91 + 2) * 7
            // + 3 = 654.
            unchecked // Overflow is fine, just wrap
            {
                return ((13*7 + CodeType.GetHashCode())) * 7 + RoleName.GetHashCode();
            }
        }
    }
}
