/*
 * Holds the assignments owned by one natural show step: Fetch loads them from the database through
 * the assignment cache, and new ones are created either appended or inserted at an index.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    internal class NaturalShowStepAssignmentList : DomainObjectListBase<NaturalShowStepAssignment, NaturalShowStep>
    {
        public NaturalShowStepAssignmentList(NaturalShowStep parent, String listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = "NaturalShowStepAssignment";
        }

        public override void Fetch()
        {
            uint id = OwnerOfTheList.Id;
            // A step that is still new has nothing stored, so the list stays empty without
            // querying.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NaturalShowStepAssignmentsInParent"))
                {
                    provider.Add("@InpParentID", id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    // List-change events on the owning step are suppressed for the bulk load and
                    // re-enabled after the last row.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        NaturalShowStepAssignment item = NaturalShowStepAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Null marks an id queued for deletion, and that row is skipped.
                        if (item != null)
                        {
                            this.Add(item);
                        }
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public NaturalShowStepAssignment AddNew(AssignableObjectBase assignableObject, NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
        {
            // The name comes from GetNextObjectName(3), and Create throws for a null object or an
            // Unknown type before anything is added to the list.
            NaturalShowStepAssignment child = NaturalShowStepAssignment.Create(GetNextObjectName(3), OwnerOfTheList, assignableObject, naturalShowAssignmentCommandType);
            this.Add(child);
            return child;
        }

        public NaturalShowStepAssignment InsertNew(int index, AssignableObjectBase assignableObject, NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
        {
            NaturalShowStepAssignment child = NaturalShowStepAssignment.Create(GetNextObjectName(3), OwnerOfTheList, assignableObject, naturalShowAssignmentCommandType);
            // Same as AddNew except the child is placed at index rather than at the end.
            this.Insert(index, child);
            return child;
        }
    }
}
