/*
 * Base for button groups that belong to virtual keypads and have no physical model behind them.
 * Its properties return fixed answers: no group info or template, not a shade column, group number
 * 1, no logical button type, a reserved component number and spare as the last raise/lower type.
 * Its assigned buttons are every button of the parent device, and its communications master is the
 * nearest repeater bridge ancestor.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
namespace Belridor.Gulliver.DomainObjects
{
    public abstract class VirtualButtonGroup : ButtonGroup
    {
        #region Properties
        protected override ButtonGroupInfo ButtonGroupInfo
        {
            get
            {
                // No model-based group info exists for a virtual group, so callers receive null.
                return null;
            }
        }

        public override bool IsShadeColumn
        {
            get
            {
                return false;
            }
        }

        public override ushort ComponentNumber
        {
            get
            {
                // A reserved value shared by virtual groups unless a derived class overrides it,
                // as VoiceCommandButtonGroup does.
                return (ushort)ReservedComponentNumbers.VirtualButtonGroup;
            }
        }

        public override uint ButtonGroupNumber
        {
            get
            {
                return 1;
            }
        }

        public override LogicalButtonTypes LogicalButtonTypes
        {
            get
            {
                return LogicalButtonTypes.NoType;
            }
        }

        public override ButtonGroupType ButtonGroupType
        {
            get
            {
                return ButtonGroupType.VirtualButtonGroup;
            }
        }

        internal override LastButtonPressRaiseLowerType LastButtonPressRLType
        {
            get
            {
                return LastButtonPressRaiseLowerType.Spare;
            }
        }

        public override DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // Looks up the RepeaterBridge ancestor and casts it to a device.
                return (DomainDeviceBase)GetAncestorObject(ObjectType.RepeaterBridge);
            }
        }

        #endregion Properties

        #region Methods

        internal VirtualButtonGroup()
        {

        }
        protected VirtualButtonGroup(string name, ProjectDomainObjectBase belridorParent)
            : base(name, belridorParent)
        {
            
        }

        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }

        public override Belridor.Gulliver.InfoObjects.ReferenceInfo.ButtonGroupInfoTemplateInfo ButtonGroupInfoTemplateInfo
        {
            get
            {
                return null;
            }
        }
        #region ButtonGroup override to get only buttons belonging to the same virtual button group

        protected override List<KeypadButton> GetAssignedKeypadButtons()
        {
            List<KeypadButton> retVal = new List<KeypadButton>();
            // Every child button of the parent is returned without filtering; the parent must be a
            // ControlStationDevice, or the cast throws.
            foreach (KeypadButton button in ((ControlStationDevice)this.BelridorParent).GetChildButtons())
            {
                retVal.Add(button);
            }
            return retVal;
        }

        #endregion ButtonGroup override to get only buttons belonging to the same virtual button group

        public override ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> GetAllowableStandAloneQSTemplateInfos()
        {
            // Returns a new empty collection on each call, so no stand-alone template applies.
            return new List<StandAloneQSTemplateButtonGroupInfo>().AsReadOnly();
        }

        #endregion Methods
    }
}
