/*
 * Wraps the project's CloudCoverageManager. It passes the programmed flag straight through and
 * exposes the buckets as a lazily built collection of bucket model views whose parent is this
 * manager. It also keeps itself out of the where-programmed tree.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews.BaseClasses;

namespace Belridor.Gulliver.ModelViews
{
    public class CloudCoverageManagerModelView : TypedDomainObjectModelViewBase<CloudCoverageManager>, IParentModelViewType<ProjectModelView, Project>
    {
        #region Data

        private CloudCoverageBucketModelViewCollection cloudCoverageBucketModelViewCollection;
        #endregion

        #region Properties

        public bool IsAnyCloudBucketProgrammed => this.TypedDomainObject.IsAnyCloudBucketProgrammed;

        public CloudCoverageBucketModelViewCollection CloudCoverageBucketModelViewCollection
        {
            get
            {
                // Built on first read and reused afterwards, so every binding shares one
                // collection tied to the domain object's observable bucket list.
                if (this.cloudCoverageBucketModelViewCollection == null)
                {
                    this.cloudCoverageBucketModelViewCollection = new CloudCoverageBucketModelViewCollection(this.TypedDomainObject.ObservableCloudCoverageBuckets, this);
                }
                return this.cloudCoverageBucketModelViewCollection;
            }
        }
        #endregion

        protected override bool IsSupportedInWhereProgrammedTree()
        {
            return false;
        }
    }
}
