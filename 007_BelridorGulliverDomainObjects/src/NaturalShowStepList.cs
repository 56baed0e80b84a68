/*
 * Holds the steps of one natural show: Fetch loads them through the step cache, and each newly
 * created step has its time defaults seeded from the show's template.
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
    internal class NaturalShowStepList : DomainObjectListBase<NaturalShowStep, NaturalShow>
    {
        public NaturalShowStepList(NaturalShow parent, String listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = "Natural Show Step";
        }

        public override void Fetch()
        {
            uint id = OwnerOfTheList.Id;
            // Only a show that is already stored is queried; a new show starts with no steps.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NaturalShowStepInParent"))
                {
                    provider.Add("@InpParentID", id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    // Events on the owning show are suppressed for the whole load and restored
                    // after the last row.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        NaturalShowStep item = NaturalShowStep.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Null marks a step queued for deletion, and it is left out.
                        if (item != null)
                        {
                            this.Add(item);
                        }
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public NaturalShowStep AddNew(byte stepNumber)
        {
            // Creation reads the parent's template for this step number's default offset and time
            // settings, then appends the step.
            NaturalShowStep child = NaturalShowStep.Create(GetNextObjectName(3), OwnerOfTheList, stepNumber);
            this.Add(child);
            return child;
        }

        public NaturalShowStep InsertNew(int index, byte stepNumber)
        {
            NaturalShowStep child = NaturalShowStep.Create(GetNextObjectName(3), OwnerOfTheList, stepNumber);
            // Inserts at index instead of appending.
            this.Insert(index, child);
            return child;
        }

    }
}
