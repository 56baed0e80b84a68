/*
 * Command that targets a switch leg and, on execute, asks that switch leg to split off the given
 * receptacle control station devices, optionally into a new zone. The constructor only stores its
 * inputs, and ExecuteDo casts Target back to SwitchLeg; the cast holds because the same switch leg
 * is given to the base.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class SplitReceptacleDeviceCommand : CommandBase
    {
        internal IEnumerable<ReceptacleControlStationDevice> ReceptacleControlStationDevices { get; private set; }

        /// <summary>
        /// False when the caller leaves it out; it is passed unchanged to
        /// SplitReceptacleCircuitInternal.
        /// </summary>
        internal bool CreateNewZone { get; private set; }

        public SplitReceptacleDeviceCommand(SwitchLeg swhichLegFromWhereAssignmentSplit, IEnumerable<ReceptacleControlStationDevice> receptacleControlStationDevicesToSplit, bool createNewZone = false)
            : base(swhichLegFromWhereAssignmentSplit)
        {
            this.ReceptacleControlStationDevices = receptacleControlStationDevicesToSplit;
            this.CreateNewZone = createNewZone;
        }

        protected override void ExecuteDo()
        {
            ((SwitchLeg)this.Target).SplitReceptacleCircuitInternal(this.ReceptacleControlStationDevices, this.CreateNewZone);
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.NotImplemented);
        }

        protected override string GetName()
        {
            return "SplitReceptacleDeviceCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Reports the device sequence stored at construction together with the zone flag.
                return new object[] { this.Target, this.ReceptacleControlStationDevices, this.CreateNewZone };
            }
        }
    }
}
