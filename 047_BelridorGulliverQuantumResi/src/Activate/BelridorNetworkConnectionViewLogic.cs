/*
 * Status enums for processor property updates, WSS enablement and repeater activation.
 * RepeatersStatus starts at 1, so its default value of 0 matches no named member.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public enum ProcessorPropertyStatus
    {
        Unknown,
        NeedUpdation,
        UpdationFailed,
        Updating,
        // members named by 047, written here; numbers not in the first commit
        Failed = 4,
        Successful = 5,
    }

    public enum WSSEnableStatus
    {
        Unknown,
        Enabled,
        NotEnabled
    }

    public enum RepeatersStatus
    {        
        AllRepeatersActivated = 1,
        AtLeastOneRepeaterActivated = 2,
        NoRepeaterActivated = 3
    }
}
