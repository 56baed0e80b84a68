/*
 * Cluster status, whose EnumMember strings are the lowercase "active" and "inactive".
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.TelsaTra
{
    public enum SystemClusterStatus
    {
        [EnumMember(Value = "active")]
        Active,

        [EnumMember(Value = "inactive")]
        InActive
    }
}
