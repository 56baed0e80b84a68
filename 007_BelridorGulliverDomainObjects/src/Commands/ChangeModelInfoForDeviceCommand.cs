/*
 * Wraps a device model change as a command. A constructor records the target device and the new
 * model info, plus either a link to preserve or a flag marking a control-station move, depending
 * on the overload. ExecuteDo later passes these to the device. It picks one of three device entry
 * points: the moving path when the flag is set and the target is a ControlStationDevice, otherwise
 * ChangeModelInfoInternal with or without the preserved link. The change cannot be undone, and
 * CommandParameters reports the target, the model info and the link.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that change the Model Info for a specific Device.<br/>
    /// </summary>
    internal class ChangeModelInfoForDeviceCommand : CommandBase
    {
        #region datamembers
                /// <summary>
        /// Implementation of NewModelInfo member variable.
        /// </summary>
        private ModelInfo newModelInfo;

        /// <summary>
        /// Set only by the three-argument overload that takes a Link. It stays null for the other
        /// constructors, and that null is what makes ExecuteDo choose the single-argument
        /// ChangeModelInfoInternal call.
        /// </summary>
        private Link linkToBePreserved;

        /// <summary>
        /// Flag to determine Command is Executed because of CSDMoving
        /// </summary>
        private bool isCSDMoving;

        #endregion
        #region internal properties

        /// <summary>
        /// Read-only property.<br />
        /// 
        /// </summary>
        internal Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo NewModelInfo
        {
            // Returns the model info given to the constructor, unchanged by execution.
            get { return newModelInfo; }
        }
        /// <summary>
        /// Returns Device
        /// </summary>
        internal DomainDeviceBase Device
        {
            get
            {
                // Uses an 'as' cast, so this returns null rather than throwing if Target is not a
                // DomainDeviceBase; every constructor passes a DomainDeviceBase to the base.
                return Target as DomainDeviceBase;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Constructor for ChangeModelInfoForDeviceCommand command.<br />
        /// 
        /// </summary>
        /// <param name="device">Target of the command.</param>
        /// <param name="deviceModelInfo">The value of member variable NewModelInfo.</param>
        public ChangeModelInfoForDeviceCommand(DomainDeviceBase device, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceModelInfo)
            : base(device)
        {
            // Leaves linkToBePreserved null and isCSDMoving false, so ExecuteDo takes the plain
            // ChangeModelInfoInternal path.
            newModelInfo = deviceModelInfo;
        }

        /// <summary>
        /// The link given here is forwarded to the device so that it is kept across the model
        /// change.
        /// </summary>
        public ChangeModelInfoForDeviceCommand(DomainDeviceBase device, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceModelInfo, Link linkToBePreserved)
            : base(device)
        {
            this.newModelInfo = deviceModelInfo;
            // A null link behaves exactly like the two-argument constructor, because ExecuteDo
            // only tests for null.
            this.linkToBePreserved = linkToBePreserved;
        }

        /// <summary>
        /// Constructor overridden to have one main unassign command to move the CSD.
        /// Implemented a way to know command is called because of Moving CSD.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="deviceModelInfo"></param>
        /// <param name="isMoving"></param>
        public ChangeModelInfoForDeviceCommand(DomainDeviceBase device, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo deviceModelInfo, bool isMoving)
            : base(device)
        {
            newModelInfo = deviceModelInfo;
            // The flag only matters for a ControlStationDevice. For any other device ExecuteDo
            // falls through to the link test, and since this overload sets no link, the plain call
            // runs.
            isCSDMoving = isMoving;
        }

        #endregion
        #region overrides

        /// <summary><filedoc><summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary></filedoc>
        protected override void ExecuteDo()
        {
            // The moving check comes first, so it wins over the link test. No constructor sets
            // both the flag and a link, so the two paths never compete.
            if (isCSDMoving && Device is ControlStationDevice)
            {
                ((ControlStationDevice)Device).ChangeModelInfoWhenCSDMoving(newModelInfo);
            }
            else if (linkToBePreserved == null)
            {
                // Reached for every device when no link was supplied, including a moving command
                // whose target is not a ControlStationDevice.
                Device.ChangeModelInfoInternal(newModelInfo);
            }
            else
            {
                Device.ChangeModelInfoInternal(newModelInfo, linkToBePreserved);
            }
        }

        /// <summary><filedoc><summary>
        /// Base class override for undoing the do.
        ///
        /// </summary></filedoc>
        protected override void UndoDo()
        {
            // Any undo attempt ends in this exception, so callers must treat the model change as
            // final once executed.
            throw new BelridorException(I18NStringKey.ERR_EXCEPTION_UNDO);
        }

        /// <summary>
        /// Returns Name of the command.
        /// </summary>
        /// <returns>Name of the command</returns>
        protected override string GetName()
        {
            return "ChangeModelInfoForDeviceCommand";
        }

        public override object[] CommandParameters
        {
            // The moving flag is not among the parameters, so a moving command reports the same
            // parameters as a plain one, with a null link.
            get { return new object[] { Target, newModelInfo, linkToBePreserved }; }
        }

        #endregion
    }
}
