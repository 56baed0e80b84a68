/*
 * Flags enum whose members are distinct bits, so values combine with |; for example, Zoomable |
 * Dependent is 5, and None is 0.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Common.DTO
{
    [Flags]
    [DataContract]
    public enum FeatureType
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Zoomable = 1,

        [EnumMember]
        Auto = 2,

        [EnumMember]
        Dependent = 4,

        [EnumMember]
        Resultant = 8
    }
}
