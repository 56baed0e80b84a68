/*
 * Written here: the row builder that BallastLinkAccessor's LoadLinkAssignmentCollection calls on
 * first read and that the first commit lacks. It appends the rows of each enclosure device on the
 * link through AddLoadLinkAssignmentObject (which nothing else calls), then the blank row while
 * the link has room, and hooks the link-node change handler that keeps the rows current.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public partial class BallastLinkAccessor
    {
        private void PopulateLoadAssignments()
        {
            loadLinkAssignments = new ObservableCollection<ILoadLinkAssignment>();
            ballastLinkModelView.LinkNodeModelViewCollection.Where(ln => !ln.IsLinkOwner).Select(ln => ln.ParentModelView).OfType<EnclosureDeviceModelView>().ToList()
                .ForEach(AddLoadLinkAssignmentObject);
            AddBlankRow();
            ballastLinkModelView.LinkNodeModelViewCollection.CollectionChanged += LinkNodeModelViewCollection_CollectionChanged;
        }
    }
}
