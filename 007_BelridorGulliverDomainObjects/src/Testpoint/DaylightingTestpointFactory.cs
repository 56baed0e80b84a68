/*
 * Keeps one DaylightingTestpointList per Area in a static dictionary, so adding testpoints and
 * listing them for an area both go through the same shared list. The first request for an area
 * creates its VirtualArea entry, and that entry's list is fetched from the database only when it
 * is first read. Clear drops every list and then the dictionary itself, so the next request
 * fetches again. Save does not walk these lists: it writes every cached testpoint, first its own
 * row through a DBWriter and then its switch-leg and photosensor assignment tables.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Testpoint
{
    /// <summary>
    /// This provides the methods for the outside world to query and make changes to DaylightingTestpoint objects without maintaining a reference.  
    /// using the Singleton pattern avoids using static for all methods.  The alternative to a singleton is to use 
    /// a static class.
    /// </summary>
    public class DaylightingTestpointFactory
    {
        #region Fields

        /// <summary>
        /// Created eagerly. The public methods are all static and do not go through it.
        /// </summary>
        private static DaylightingTestpointFactory instance = new DaylightingTestpointFactory();
        /// <summary>
        /// Keyed by Area instance. Entries persist until Clear, so each area keeps one list across
        /// calls.
        /// </summary>
        private static Dictionary<Area, VirtualArea> virtualAreas = new Dictionary<Area, VirtualArea>();

        #endregion

        #region Constructor(s)

        private DaylightingTestpointFactory()
        {
        }

        #endregion

        #region Properties

        public static DaylightingTestpointFactory Instance
        {
            get { return instance; }
        }

        #endregion

        #region Methods

        #region Publics

        /// <summary>
        /// This method is the factory method for each new instance of DaylightingTestpoint. It will instantiate a new DaylightingTestpoint programmatically and 
        /// return it to the caller.
        /// </summary>
        /// <param name="area">In liu of AddDaylightingTestpoint in the framework.</param>
        /// <returns></returns>
        public static DaylightingTestpoint AddNewDaylightingTestpoint(Area area)
        {
            // The first request for an area creates its entry. AddNew then appends a testpoint
            // with a generated name to that area's list.
            if (!virtualAreas.ContainsKey(area))
            {
                virtualAreas.Add(area, new VirtualArea(area));
            }
            // Reading ChildDaylightingTestpoints fetches the area's existing testpoints first, so
            // the new one is added after them.
            return virtualAreas[area].ChildDaylightingTestpoints.AddNew();
        }

        /// <summary>
        /// This method returns a list of All the DaylightingTestpoints objects that are in a particular area.
        /// In this version the virtual DaylightingTestpoint objects that are in the parent areas are returned.
        /// Notifications need to be sent when a new DaylightingTestpoint is added.
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public static ReadOnlyCollection<DaylightingTestpoint> GetAllDayLightingTestpoints(Area area)
        {
            // Uses the same lazy entry creation as AddNewDaylightingTestpoint. On first access the
            // list is fetched from the database before its contents are returned.
            if (!virtualAreas.ContainsKey(area))
            {
                virtualAreas.Add(area, new VirtualArea(area));
            }
            return virtualAreas[area].ChildDaylightingTestpoints.GetContents();
        }

        #endregion

        #region Internals

        /// <summary>
        /// This method clears the collection of virtual areas.
        /// </summary>
        public static void Clear()
        {
            if (virtualAreas != null)
            {
                foreach (VirtualArea area in virtualAreas.Values)
                {
                    // Each VirtualArea drops its list before the dictionary itself is emptied.
                    area.Clear();
                }
                virtualAreas.Clear();
            }
        }

        #endregion

        #region Save

        public static void Save()
        {
            DBWriter writer = new DBWriter(DatabaseName.Project);
            writer.Initialize(ObjectType.DaylightingTestpoint);

            List<IDomainObject> list = new List<IDomainObject>();
            // The cached testpoints are copied into a list first, so the writes loop over that
            // copy rather than over the cache.
            foreach (IDomainObject value in Belridor.Gulliver.Infrastructure.CachingFramework.Cache.GetCache().GetAll(ObjectType.DaylightingTestpoint))
            {
                list.Add(value);
            }

            for (int i = 0; i < list.Count; i++)
            {
                // The object's own row is written first, then its switch-leg and photosensor
                // assignment tables.
                writer.PerformWrites(list[i]);

                ((DaylightingTestpoint)list[i]).Save();
            }
        }

        #endregion

        #endregion

        #region Nested Types

        /// <summary>
        /// This class is used as a proxy for th Virtual DaylightingTestpoints in parent areas.  It contains all of the resources that are needed
        /// for all areas to maintain a child list of a specific type of Library. Not all areas will contain all types even though each several areas is
        /// Responsibel for holding thier own version of a Virtual list for all areas (just standards for now). This way that this structure is in place
        /// to facilitate the parent hierarchy of custom areas.
        /// </summary>
        private class VirtualArea
        {
            private Area area;
            /// <summary>
            /// Null until first read. Clear sets it back to null.
            /// </summary>
            private DaylightingTestpointList childDayLightingTestpoints;

            #region Properties

            /// <summary>
            /// This method returns the list of new virtual standard DaylightingTestpoints for a particular area.
            /// </summary>
            public DaylightingTestpointList ChildDaylightingTestpoints
            {
                get 
                {
                    if (childDayLightingTestpoints == null)
                    {
                        childDayLightingTestpoints = new DaylightingTestpointList(this.area, "ChildDaylightingTestpoints");
                        // The fetch runs once per list instance; it runs again only after Clear.
                        childDayLightingTestpoints.Fetch();
                    }
                    return childDayLightingTestpoints; 
                }
            }

            #endregion

            #region Constructor(s)

            public VirtualArea(Area area)
            {
                this.area = area;
            }

            #endregion

            #region Methods

            #region Statics

            internal static VirtualArea Create(Area area)
            {
                return new VirtualArea (area);
            }

            #endregion
            #region Internals

            /// <summary>
            /// This method clears the list of standard DaylightingTestpoints for this particular area.
            /// </summary>
            public void Clear()
            {
                if (childDayLightingTestpoints != null)
                {
                    // After this, the next read of ChildDaylightingTestpoints builds and fetches a
                    // new list.
                    childDayLightingTestpoints = null;
                }
            }

            #endregion
            #region Save
            public void Save()
            {
            }

            #endregion

            #endregion
        }

        #endregion
    }
}
