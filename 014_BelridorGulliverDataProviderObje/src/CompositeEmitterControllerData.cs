/*
 * Exposes a composite emitter controller that sits under a linear smart lamp. It borrows the
 * component number of the lamp's first emitter controller and uses the lamp itself as the
 * communications master device.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects {
  public class CompositeEmitterControllerData : DataObjectBase {
    CompositeEmitterController compositeEmitterController;

    public CompositeEmitterControllerData(IDomainObject domainObject)
        : base(domainObject) {
      compositeEmitterController = domainObject as CompositeEmitterController;
    }

    public long DeviceComponentNumber {
      // The parent must be a LinearSmartLamp, or the cast throws. It must also have at least one
      // emitter controller, or First throws InvalidOperationException.
      get { return ((LinearSmartLamp)compositeEmitterController.BelridorParent).ObservableEmitterControllers.First().CalculateComponentNumber(); }
    }

    public long CommMasterComponentNumber {
      // Same value as DeviceComponentNumber, computed again on each read.
      get { return DeviceComponentNumber; }
    }

    public long CommMasterDeviceID {
      get { return GetDefaultID(compositeEmitterController.BelridorParent); }
    }

    public bool AggregateEmitterState {
      get { return compositeEmitterController.AggregateEmitterState; }
    }

    protected override void Dispose(bool disposing) {
      if (!isDisposed) {
        if (disposing) {
          compositeEmitterController = null;
        }
        //Must call base class Dispose
        base.Dispose(disposing);
      }
    }

  }
}
