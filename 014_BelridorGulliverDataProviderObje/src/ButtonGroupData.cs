/*
 * Wraps a button group and exposes its component numbers, type enums, validity flag and related
 * IDs as flat fields for export. The constructor keeps the domain object cast to ButtonGroup, and
 * every property reads through that reference. Dispose drops the reference so the adapter no
 * longer holds the group.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DataProviderObjects {
  public class ButtonGroupData : DataObjectBase {
    ButtonGroup buttonGroup;

    public ButtonGroupData(IDomainObject domainObject)
        : base(domainObject) {
      buttonGroup = domainObject as ButtonGroup;
    }

    public long DeviceComponentNumber {
      get { return buttonGroup.CalculateComponentNumber(); }
    }

    public long ComponentNumberInCommunicationsMaster {
      get { return buttonGroup.CalculateComponentNumberInCommunicationsMaster(); }
    }

    public long? CommunicationsMasterDeviceID {
      get { return GetDefaultID(buttonGroup.CommunicationsMasterDevice); }
    }

    public long ButtonGroupInfoID {
      get { return buttonGroup.ButtonGroupInfoId; }
    }

    public string Notes {
      get { return GetDefaultValue(buttonGroup.Notes); }
    }
    public long ButtonGroupProgrammingType {
      get { return (int)buttonGroup.ButtonGroupProgrammingType; }
    }
    public long GroupType {
      get { return (int)buttonGroup.ButtonGroupType; }
    }
    /// <summary>
    /// Always 0 for button groups, whatever programming model the group has.
    /// </summary>
    public long ProgrammingModelID { get { return 0; } }
    public long ButtonGroupNumber {
      get { return buttonGroup.ButtonGroupNumber; }
    }

    public long LastButtonPressRaiseLowerType {
      get { return (int)buttonGroup.LastButtonPressRLType; }
    }

    public long AllowRaiseLowerEvent {
      get { return (int)buttonGroup.LastButtonPressRaiseLowerEvent; }
    }

    public long IsValid {
      // Convert.ToUInt32 maps the group's IsValid bool to 1 or 0.
      get { return Convert.ToUInt32(buttonGroup.IsValid); }
    }
    public long ButtonGroupObjectType {
      get { return (int)buttonGroup.ButtonGroupObjectType; }
    }
    public long? StandaloneQSTemplateButtonGroupInfoId { get { return GetDefaultID(buttonGroup.StandAloneQSTemplateButtonGroupInfo); } }

    public long? ButtonGroupEngravingKitID { get {
        long? engravingKitId = null;

        // An engraving kit ID is produced only when the group's parent is a ControlStationDevice
        // whose model appearance is PicoKits. The kit type is looked up by this group's number, so
        // any other parent, any other appearance, or a number with no system kit leaves the value
        // null.
        if (buttonGroup.BelridorParent is ControlStationDevice csd && csd.ModelAppearance is ModelInfo.ModelAppearanceType.PicoKits picoKit) {
          var systemKitType = picoKit.GetSystemButtonKitType(buttonGroup.ButtonGroupNumber);
          if (systemKitType.HasValue) {
            engravingKitId = (long?)systemKitType.Value;
          }
        }

        return engravingKitId; } }

        public string Xid {
          get { return buttonGroup.Xid; }
        }

        /// <summary>
        /// The isDisposed check makes repeated calls do nothing, and the group reference is cleared
        /// only on an explicit dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing) {
          if (!isDisposed) {
            if (disposing) {
              buttonGroup = null;
            }
            //Must call base class Dispose
            base.Dispose(disposing);
          }
        }
    }
}
