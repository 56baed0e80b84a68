/*
 * Wraps one keypad button from the project model and exposes it as flat numeric fields for export.
 * Each value is read from the typed domain object every time a property is accessed, so nothing is
 * cached. References to related objects (the communications master device, programming model,
 * button group and LED) come back as IDs through GetDefaultID, and enums are cast to their integer
 * values. The Transmit properties split the processor's button-action flag set into separate 0 or
 * 1 columns.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ButtonData : TypedDataObjectBase<KeypadButton> {
    public ButtonData(IDomainObject button)
        : base(button) {
    }

    public long DeviceComponentNumber {
      get { return TypedDomainObject.ComponentNumber; }
    }

    public long CommunicationsMasterComponentNumber {
      // DeviceComponentNumber is read as stored, while this value is computed by the button on
      // every read.
      get { return TypedDomainObject.CalculateComponentNumberInCommunicationsMaster(); }
    }

    public long? CommunicationsMasterDeviceId {
      get { return GetDefaultID(TypedDomainObject.CommunicationsMasterDevice); }
    }

    public long BacklightLevel {
      get { return TypedDomainObject.BacklightLevel; }
    }

    public long ButtonNumber {
      get { return TypedDomainObject.ButtonNumber; }
    }

    public long LEAPButtonNumber {
      get { return TypedDomainObject.LEAPButtonNumber; }
    }

    public long? ButtonInfoId {
      get { return GetDefaultValue((long?)TypedDomainObject.ButtonInfoId); }
    }

    public long ButtonType {
      get { return (int)TypedDomainObject.ButtonType; }
    }

    public long ContactClosureInputNormalState {
      get { return (int)TypedDomainObject.ContactClosureInputNormalState; }
    }

    public long? ButtonGroupId {
      // Sunnata load controller buttons report 0 here instead of the ID of the group they are
      // assigned to.
      get { return TypedDomainObject.IsSunnataLoadControllerButton ? 0 : GetDefaultID(TypedDomainObject.ButtonGroupAssignedTo); }
    }

    public long? ProgrammingModelId {
      get { return GetDefaultID(TypedDomainObject.ProgrammingModel); }
    }

    /// <summary>
    /// Each Transmit property calls CalculateButtonActionsForProcessor again and tests one flag,
    /// and Convert.ToUInt32 turns the bool into 1 or 0. For example, a result holding Press and
    /// Release gives TransmitPress 1, TransmitRelease 1 and TransmitHold 0.
    /// </summary>
    public long TransmitHoldSeven { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold7)); } }
    public long TransmitHoldSix { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold6)); } }
    public long TransmitHoldFive { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold5)); } }
    public long TransmitHoldFour { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold4)); } }
    public long TransmitHoldThree { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold3)); } }
    public long TransmitHoldTwo { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold2)); } }
    public long TransmitHoldOne { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold1)); } }
    public long TransmitHoldZero { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold0)); } }
    public long TransmitMultitap { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.MultiTap)); } }
    public long TransmitHold { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Hold)); } }
    public long TransmitRelease { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Release)); } }
    public long TransmitPress { get { return Convert.ToUInt32(TypedDomainObject.CalculateButtonActionsForProcessor().HasFlag(ModelInfo.ButtonActionTypes.Press)); } }
    /// <summary>
    /// When the button has no LED the column gets 0, and GetCorrespondingLed is not called at all.
    /// </summary>
    public long? CorrespondingLedId { get { return TypedDomainObject.IsLedPresent() ? GetDefaultID(TypedDomainObject.GetCorrespondingLed()) : 0; } }

    /// <summary>
    /// Always 0 for these keypad buttons, whatever the button holds.
    /// </summary>
    public long PositionInTemplate { get { return 0; } }
    public string Xid { get { return TypedDomainObject.Xid; } }
  }
}
