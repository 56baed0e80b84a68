/*
 * Exposes a cloud-coverage manager's default bucket index, read on every access; unlike the other
 * adapters' fields, it is an int.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects {
  public class CloudCoverageManagerData : TypedDataObjectBase<CloudCoverageManager> {
    public CloudCoverageManagerData(IDomainObject domainObject)
        : base(domainObject) {
    }

    public int DefaultCloudCoverageBucketIndex {
      get {
        return TypedDomainObject.DefaultCloudCoverageBucketIndex;
      }
    }
  }
}
