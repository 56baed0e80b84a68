/*
 * Exposes a composite emitter's integration ID, its output number on the link, and the IDs of its
 * chroma zone and composite emitter controller for export.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects {
  public class CompositeEmitterData : DataObjectBase {
    CompositeEmitter compositeEmitter;

    public CompositeEmitterData(IDomainObject domainObject)
        : base(domainObject) {
      compositeEmitter = domainObject as CompositeEmitter;
    }

    public long IntegrationID { get { return GetDefaultValue((long?)compositeEmitter.IntegrationId); } }

    /// <summary>
    /// ChromaZoneID is the ID of the emitter's AssociatedZone.
    /// </summary>
    public long ChromaZoneID { get { return GetDefaultID(compositeEmitter.AssociatedZone); } }

    public long OutputNumberOnLink { get { return GetDefaultValue((long?)compositeEmitter.OuputNumberOnLink); } }

    public long CompositeEmitterControllerID { get { return GetDefaultID(compositeEmitter.CompositeEmitterController); } }

    /// <summary>
    /// Always null; the emitter's data is never consulted for a gain group.
    /// </summary>
    public long? GainGroupID { get { return default(long?); } }

    protected override void Dispose(bool disposing) {
      if (!isDisposed) {
        if (disposing) {
          compositeEmitter = null;
        }
        //Must call base class Dispose
        base.Dispose(disposing);
      }
    }
  }
}
