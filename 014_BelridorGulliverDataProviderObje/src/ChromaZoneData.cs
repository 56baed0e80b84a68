/*
 * Exposes a colour-tunable zone's IDs, zone number, control and zone type, and its default
 * warm-dim curve. The zone is cast from the base domain object on every access, so the class keeps no
 * field to release.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ChromaZoneData : DataObjectBase {
    public ChromaZoneData(IDomainObject domainObject) : base(domainObject) { }
    ChromaZone chromaZone => domainObject as ChromaZone;
    public long IntegrationID { get { return GetDefaultValue((long?)chromaZone.IntegrationId); } }
    public long ZoneNumber { get { return chromaZone.ZoneNumber; } }
    public long LevelBACnetID { get { return GetDefaultValue((long?)chromaZone.BACNetId); } }
    public long CCTBACnetID { get { return GetDefaultValue((long?)chromaZone.CCTBACnetId); } }
    public long ControlType { get { return (int)chromaZone.ControlType; } }
    public long ZoneType { get { return (int)chromaZone.GetZoneType(); } }

    public string Xid { get { return chromaZone.Xid; } }

    public long? DefaultWarmDimCurveId {
      get {
        // Halogen zones get curve ID 1 unless some preset assignment already uses the fast halogen
        // dim curve. In that case, and for every other load type, the zone's own default curve ID
        // is used, or null when it has none.
        if (chromaZone.LoadType == LoadType.LightingHalogen && !DoesZoneContainModifiedHalogenDimCurveProgramming()) {
          return 1;
        } else {
          return chromaZone.DefaultWarmDimCurveInfo?.Id;
        }
      }
    }

    private bool DoesZoneContainModifiedHalogenDimCurveProgramming() {
      // An assignment without a TransitionDimCurveType parameter yields null, which never equals
      // the enum value, so it does not count.
      return chromaZone.GetAllPresetAssignments().Exists(pa => pa.GetAssignmentCommandParameter(AssignmentCommandParameterType.TransitionDimCurveType)?.ParameterValue == (int)QSTransitionDimCurveTypes.HalogenDimFast);
    }
  }
}
