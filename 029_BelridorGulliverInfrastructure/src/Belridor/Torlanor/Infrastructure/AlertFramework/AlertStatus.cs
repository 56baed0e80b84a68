/*
 * Alert lifecycle states for DataContract serialization; every member has EnumMember and an
 * I18NInformation key, and Unknown is zero.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.AlertFramework
{
    [DataContract]
    public enum AlertStatus
    {
        [EnumMember]
        [I18NInformation(2759)]Unknown,
        [EnumMember]
        [I18NInformation(2100)]Active,
        [EnumMember]
        [I18NInformation(2277)]Cleared,
        [EnumMember]
        [I18NInformation(2945)]Disabled,
    }
}
