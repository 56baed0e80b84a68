/*
 * Saves changed reports and report items through a shared writer, either by type or one object at
 * a time. By type, it takes every dirty Report and then every dirty ReportItem from the cache; one
 * at a time, a dirty parent is saved before its child. Every path initializes the writer for an
 * object's type before calling PerformWrites. The delete path also pushes out all deleted, dirty
 * report items in the cache before saving the given object.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Extends the generic Visitor pattern to serialize reporting objects (Report and ReportItem)
    /// from in-memory changes down to persistent database storage.
    /// </summary>
    public class ReportVisitor : Visitor
    {
        /// <summary>
        /// Constructor for the ReportVisitor, binding objects to the provided persistent writer.
        /// </summary>
        /// <param name="writer">The IWriter instance used for serialization operations.</param>
        public ReportVisitor(IWriter writer) : base(writer)
        {
        }

        /// <summary>
        /// Initializes the writer for the target object type and writes all dirty (modified) items of that type.
        /// </summary>
        /// <param name="objectType">The categorical type of the domain objects to save.</param>
        protected override void Visit(ObjectType objectType)
        {
            // Binds the writer to the object type
            Writer.Initialize(objectType);

            // Takes the dirty items of this type only; an empty result still initializes the
            // writer but writes nothing.
            Dictionary<uint, IDomainObject> allDirtyItems = Cache.GetCache().GetAllDirtyItems(objectType);

            // Snapshot the dirty object items into a list before writing them
            List<IDomainObject> dirtyItems = new List<IDomainObject>();
            // The loop runs over a copy of the values rather than over the cache's dictionary
            // itself.
            dirtyItems.AddRange(allDirtyItems.Values);

            // Commit writes sequentially
            for (int i = 0; i < dirtyItems.Count; i++)
            {
                Writer.PerformWrites(dirtyItems[i]);
            }
        }

        /// <summary>
        /// Evaluates and saves modified Reports and ReportItems back to the database schema.
        /// Writes Reports first, followed by ReportItems.
        /// </summary>
        public override void Visit()
        {
            // Reports are written before report items, so parents go out before their items.
            Visit(ObjectType.Report);
            Visit(ObjectType.ReportItem);
        }

        /// <summary>
        /// Variant of Visit for saving report objects during deletion.
        /// Writes all deleted dirty report items before the object itself.
        /// </summary>
        /// <param name="domainObject">The report domain entity.</param>
        public void VisitForReportDelete(DomainObjectBase domainObject)
        {
            // Only Reports and ReportItems pass; a null or clean object falls through both
            // branches and nothing is written.
            if (domainObject != null && domainObject.ObjectType != ObjectType.Report && domainObject.ObjectType != ObjectType.ReportItem)
            {
                throw new BelridorException(I18NStringKey.ObjectTypeShouldBeReport, new object[] { domainObject.ObjectType.ToString() });
            }
            else if (domainObject != null && domainObject.IsDirty)
            {
                // Collects every deleted, dirty ReportItem in the cache, not only those under this
                // report.
                Dictionary<uint, IDomainObject> dic = Cache.GetCache().GetAllDirtyItems(ObjectType.ReportItem);

                ArrayList deletedItems = new ArrayList();
                foreach (DomainObjectBase item in dic.Values)
                {
                    if (item.IsDeleted)
                    {
                        deletedItems.Add(item);
                    }
                }

                // Write deleted report items first
                for (int i = 0; i < deletedItems.Count; i++)
                {
                    DomainObjectBase objItem = (DomainObjectBase)deletedItems[i];
                    // The writer is initialized for each item in turn, because PerformWrites needs
                    // it set to that item's type.
                    Writer.Initialize(objItem.ObjectType);
                    Writer.PerformWrites(objItem);
                }

                // After the deletions, the object is saved through Visit, which also saves a dirty
                // parent first.
                Visit(domainObject);
            }
        }

        /// <summary>
        /// Saves a dirty report object, saving its dirty parent first.
        /// </summary>
        public void Visit(DomainObjectBase domainObject)
        {
            // Same type check as the delete path; null or clean objects are skipped without error.
            if (domainObject != null && domainObject.ObjectType != ObjectType.Report && domainObject.ObjectType != ObjectType.ReportItem)
            {
                throw new BelridorException(I18NStringKey.ObjectTypeShouldBeReport, new object[] { domainObject.ObjectType.ToString() });
            }
            else if (domainObject != null && domainObject.IsDirty)
            {
                // Save a dirty parent before the object itself
                if (domainObject.BelridorParent.IsDirty)
                {
                    // Recurses up the parent chain: a dirty parent passes through this same
                    // method, so it must also be a Report or ReportItem or the type check throws;
                    // a clean parent ends the climb.
                    Visit(domainObject.BelridorParent);
                }

                // Set again after any parent write, since that write may have left the writer on
                // another type.
                Writer.Initialize(domainObject.ObjectType);
                Writer.PerformWrites(domainObject);
            }
        }
    }
}
