/*
 * Exposes one cloud-coverage bucket as its index, its minimum and maximum cloud coverage, and the
 * ID and object type of its programming model.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects {
  public class CloudCoverageBucketData : TypedDataObjectBase<CloudCoverageBucket> {
    public CloudCoverageBucketData(IDomainObject domainObject)
        : base(domainObject) {
    }

    public long BucketIndex {
      get {
        // The index written is the bucket's sort order.
        return TypedDomainObject.SortOrder;
      }
    }

    public long ProgrammingModelId {
      get {
        return GetDefaultID(TypedDomainObject.ProgrammingModel);
      }
    }

    public long ProgrammingModelObjectType {
      get {
        // Written next to the ID so a reader knows which kind of object that ID refers to.
        return GetDefaultObjectType(TypedDomainObject.ProgrammingModel);
      }
    }

    public long MaxCloudCoverage {
      get {
        return TypedDomainObject.MaxCloudCoverage;
      }
    }

    public long MinCloudCoverage {
      get {
        return TypedDomainObject.MinCloudCoverage;
      }
    }
  }
}
