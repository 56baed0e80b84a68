/*
 * Walks the global data, meaning preferences and floor-plan builder objects, and sends each object
 * to the writer. Preferences come from the PreferenceManager singleton instead of the base class
 * lookup. After the visits, each object in objectsToBeDeleted is written once more, in reverse
 * order.
 */
#region Using Directives
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;
#endregion //Using Directives
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public class GlobalDataVisitor : DataVisitor
    {
        public GlobalDataVisitor(IWriter writer) : base(writer) { }

        /// <summary>
        /// Visits all objects in the tree.
        /// </summary>
        public override void Visit()
        {
            // Starting from an empty list keeps the previous run's entries from being written
            // again.
            objectsToBeDeleted.Clear();

            // These three object types are visited in this fixed order.
            Visit(ObjectType.Preference);
            Visit(ObjectType.FloorPlanBuilder);
            Visit(ObjectType.FloorPlanBuilderProject);

            // The objects are then written in the opposite order to the one they were collected
            // in.
            objectsToBeDeleted.Reverse();

            //Delete all parent child relationships between objects to be deleted and their parents
            //so that parents do not save it. This is done by visiting the object
            foreach (IDomainObject deleteDomainObject in objectsToBeDeleted)
            {
                // The writer is initialized for each object's own type before that object is
                // written.
                base.Writer.Initialize(deleteDomainObject.ObjectType);
                base.Writer.PerformWrites(deleteDomainObject);
            }
        }

        protected override List<IDomainObject> GetItemList(ObjectType objectType)
        {
            if(objectType == ObjectType.Preference)
            {
                return GetItemListForPreferences(objectType);
            }
            else
            {
                return base.GetItemList(objectType);
            }
        }

        private List<IDomainObject> GetItemListForPreferences(ObjectType objectType)
        {
            List<IDomainObject> objectList = new List<IDomainObject>();

            // A null result from the manager gives an empty list, so the visitor still receives a
            // list.
            var allPrefs = Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.GetAllObjectsOfType(objectType);

            if (allPrefs != null)
            {
                objectList.AddRange(allPrefs);
            }
            return objectList;
        }
    }     // GlobalDataVisitor Class
} // using
