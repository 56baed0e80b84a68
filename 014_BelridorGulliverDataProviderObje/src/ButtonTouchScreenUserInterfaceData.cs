/*
 * Wraps the user-interface part of a touchscreen button and exposes its component number, label
 * text, icon index and position as flat fields for export. The device ID comes from the nearest
 * ancestor of type Device. The position comes from the parent dynamic keypad button.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ButtonTouchScreenUserInterfaceData : DataObjectBase {
    TouchscreenButtonUserInterface touchScreenButtonUserInterface;

    public ButtonTouchScreenUserInterfaceData(IDomainObject domainObject)
        : base(domainObject) {
      touchScreenButtonUserInterface = domainObject as TouchscreenButtonUserInterface;
    }

    public long DeviceComponentNumber {
      get { return touchScreenButtonUserInterface.ComponentNumber; }
    }

    /// <summary>
    /// Reports the same component number as DeviceComponentNumber.
    /// </summary>
    public long CommMasterComponentNumber {
      get { return touchScreenButtonUserInterface.ComponentNumber; }
    }

    public long CommMasterDeviceID {
      get { return GetDefaultID(touchScreenButtonUserInterface.GetAncestorObject(ObjectType.Device)); }
    }

    public string ButtonText {
      get { return GetDefaultValue(touchScreenButtonUserInterface.GetButtonText()); }
    }

    public long PositionInTemplate {
      // The parent must be a DynamicKeypadButton; any other parent makes this cast throw
      // InvalidCastException.
      get { return ((DynamicKeypadButton)touchScreenButtonUserInterface.BelridorParent).PositionInTemplate; }
    }

    /// <summary>
    /// Always 0; no navigation target is read from the button.
    /// </summary>
    public long NavigateToComponentNum { get { return 0; } }

    public long ButtonIconIndex { get { return GetDefaultValue((long?)touchScreenButtonUserInterface.ButtonIconIndex); } }

    protected override void Dispose(bool disposing) {
      if (!isDisposed) {
        if (disposing) {
          touchScreenButtonUserInterface = null;
        }
        //Must call base class Dispose
        base.Dispose(disposing);
      }
    }
  }
}
