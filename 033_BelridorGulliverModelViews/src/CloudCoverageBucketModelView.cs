/*
 * Wraps a CloudCoverageBucket domain object as a programmable item, exposing it typed and showing
 * its Name as its text, with the cloud coverage manager's model view as its parent.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class CloudCoverageBucketModelView : ProgrammableItemModelViewBase, IParentModelViewType<CloudCoverageManagerModelView, CloudCoverageManager>
    {
        internal CloudCoverageBucket CloudCoverageBucket
        {
            get
            {
                return (CloudCoverageBucket)this.DomainObject;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
