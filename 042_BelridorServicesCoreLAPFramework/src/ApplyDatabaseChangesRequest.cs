/*
 * Shapes the body of an apply-now command: whether to force end-device transfer, and which
 * strategy merges unsynchronized changes.
 */
using Belridor.Services.Core.LAPFramework.Enums;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class ApplyDatabaseCommand : LeapCommand
    {
        public ApplyDatabaseRequestParameters ApplyNowParameters { get; set; }
    }

    public class ApplyDatabaseRequestParameters
    {
        public EndDeviceTransferParameters EndDeviceTransferParameters { get; set; }
        /// <summary>
        /// The JSON key follows this property name, UnsychronizedChanges, not the type name.
        /// </summary>
        public UnsychronizedChangesParameters UnsychronizedChanges { get; set; }
    }

    public class EndDeviceTransferParameters
    {
        public bool Force { get; set; }
    }

    public class UnsychronizedChangesParameters
    {
        public MergeStrategyType MergeStrategy { get; set; }
    }
}
