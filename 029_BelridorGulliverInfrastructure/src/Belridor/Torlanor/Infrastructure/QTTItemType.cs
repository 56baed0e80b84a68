/*
 * Item kinds serialized by DataContract, with every member marked EnumMember so that its name is
 * written.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure
{
    [DataContract]
    public enum QTTItemType
    {
        /// <summary>
        /// Numbering starts at 1, so default(QTTItemType) is 0 and matches no named member.
        /// </summary>
        [EnumMember]
        Product = 1,
        [EnumMember]
        CustomProduct = 2,
        [EnumMember]
        SectionHeader = 3,
        [EnumMember]
        TextLine = 4,
        [EnumMember]
        Warranty = 5,
        [EnumMember]
        Startup = 6,
        [EnumMember]
        Drawing = 7,
        [EnumMember]
        Service = 8,
        [EnumMember]
        Adjustment = 9,
        // members named by 047, written here; numbers not in the first commit
        AssemblyTitle = 10,
        LineItem = 11
    }
}
