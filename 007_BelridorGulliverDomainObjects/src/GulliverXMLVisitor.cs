/*
 * Writes the project's domain objects to XML one object type at a time through a
 * GulliverXMLWriter. Visit runs the base pass, then visits a fixed list of visual, HVAC, display
 * and preference types in that order. For each type not on the exclusion list, Visit(ObjectType)
 * loads the objects into the cache, sorts them, clears the writer's object list, writes each
 * object, and finalizes the writer once. ObjectTypeVisited reports progress with one message per
 * written type.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class GulliverXMLVisitor : Visitor
    {
        public delegate void ObjectTypeVisitedDelegate(string UIMessage);
        /// <summary>
        /// Raised with text such as "Generating XML for HvacZone..." just before the first object
        /// of a type is written. Types with no objects send no message.
        /// </summary>
        public event ObjectTypeVisitedDelegate ObjectTypeVisited;

        /// <summary>
        /// Lists the types for which Visit(ObjectType) writes nothing. It is filled once in the
        /// constructor and not changed afterwards.
        /// </summary>
        private List<ObjectType> objectTypesNotToVisit;

        public GulliverXMLVisitor(IWriter writer)
          : base(writer)
        {
            objectTypesNotToVisit = new List<ObjectType>();
            this.PopulateObjectTypesNotToVisit();
        }

        public GulliverXMLWriter XMLWriter
        {
            get
            {
                // Casts the base Writer, so the visitor must be built with a GulliverXMLWriter or
                // this getter throws InvalidCastException.
                return (GulliverXMLWriter)this.Writer;
            }
            set
            {
                if (Writer != value)
                {
                    Writer = value;
                }
            }
        }

        private void PopulateObjectTypesNotToVisit()
        {
            this.objectTypesNotToVisit.Add(ObjectType.Command);
            this.objectTypesNotToVisit.Add(ObjectType.DeviceCommandMapping);
            this.objectTypesNotToVisit.Add(ObjectType.DisplayParameterSet);
            this.objectTypesNotToVisit.Add(ObjectType.DisplayPanel);
            this.objectTypesNotToVisit.Add(ObjectType.DisplayTemplate);
            this.objectTypesNotToVisit.Add(ObjectType.Bank);
            this.objectTypesNotToVisit.Add(ObjectType.DisplayBitmapPlacement);
            this.objectTypesNotToVisit.Add(ObjectType.ButtonMapping);
            this.objectTypesNotToVisit.Add(ObjectType.NetworkZone);
            this.objectTypesNotToVisit.Add(ObjectType.Message);
            this.objectTypesNotToVisit.Add(ObjectType.Clip);
            this.objectTypesNotToVisit.Add(ObjectType.Device);
        }

        public override void Visit()
        {
            base.Visit();

            // Certain objecttypes should be visited seperate as they requiring looping
            // instead of a initialize visit
            this.Visit(ObjectType.VisualEventZoneMapper);
            this.Visit(ObjectType.VisualEventZoneMap);
            this.Visit(ObjectType.VisualDisplay);
            this.Visit(ObjectType.VisualDevice);
            this.Visit(ObjectType.HvacZoneMapper);
            this.Visit(ObjectType.HVACZone);
            this.Visit(ObjectType.HvacInterface);
            this.Visit(ObjectType.DisplayInterface);
            this.Visit(ObjectType.Preference);
        }
        protected override void Visit(ObjectType objectType)
        {
            if (!this.objectTypesNotToVisit.Contains(objectType))
            {
                // Loads every object of the type into the cache before reading them back, so the
                // cache read sees the full set.
                CacheLoader.CacheLoader.GetAllObjectsOfType(objectType);
                List<DomainObjectBase> collection = Cache.GetCache().GetAll(objectType).OfType<DomainObjectBase>().ToList<DomainObjectBase>();

                // TiltAction objects are written in SortOrder and all other types in ascending Id,
                // giving a repeatable output order.
                if (objectType == ObjectType.TiltAction)
                {
                    collection = collection.OfType<DomainObjectBase>().OrderBy<DomainObjectBase, int>((Func<DomainObjectBase, int>)(DO => DO.SortOrder)).ToList<DomainObjectBase>();
                }
                else
                {
                    collection = collection.OrderBy<DomainObjectBase, uint>((Func<DomainObjectBase, uint>)(DO => DO.Id)).ToList<DomainObjectBase>();
                }

                // Preferences come from the PreferenceManager instead. This replaces the sorted
                // cache list, so preferences keep whatever order that manager returns.
                if (objectType == ObjectType.Preference)
                {
                    collection = Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.GetAllObjectsOfType(objectType).ToList<DomainObjectBase>();
                }

                // Runs even for a type with no objects, while Finalize below runs only when
                // something was written.
                this.XMLWriter.ClearObjectsList();

                if (collection.Any<DomainObjectBase>())
                {
                    foreach (DomainObjectBase domainObject in collection)
                    {
                        // The comparison with the first element limits the progress message to
                        // once per type.
                        if ((this.ObjectTypeVisited != null) && collection.First<DomainObjectBase>().Equals((object)domainObject))
                        {
                            this.ObjectTypeVisited("Generating XML for " + ((object)objectType).ToString() + "...");
                        }

                        // Each object is written by setting the type first, then the object, then
                        // performing its writes. Finalize(false) follows once after the last
                        // object.
                        this.XMLWriter.Initialize(domainObject.ObjectType);
                        this.XMLWriter.Initialize((IDomainObject)domainObject);
                        this.XMLWriter.PerformWrites(domainObject);
                    }

                    this.XMLWriter.Finalize(false);
                }
            }
        }

    }
}
