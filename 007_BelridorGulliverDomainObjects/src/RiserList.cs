/*
 * Holds the risers of one project and creates new ones. Fetch reads the project's stored risers
 * once the project is saved, reuses cached instances, and adds only those whose parent is this
 * project. A new riser gets either a generated name built from the localised default riser name, a
 * caller-given name, or the fixed unspecified-riser name. The Riser constructor then derives its
 * label and colour.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class RiserList : DomainObjectListBase<Riser, Project>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RiserList"/> class.
        /// </summary>
        /// <param name="parent">Project or descendent that is top of the hierarchy.</param>
        /// <param name="listName">Name of the list</param>
        public RiserList(Project parent, string listName)
            : base(parent, listName)
        {
            // Localised base name that GetNextObjectName uses when AddNew generates a name.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultNameRiser);
        }

        /// <summary>
        /// Populates all Risers that match the Project criterion selection.
        /// </summary>
        public override void Fetch()
        {
            this.FetchRiserList(this.OwnerOfTheList.Id);
        }

        /// <summary>
        /// Fetches Risers based on the passed in project id.
        /// </summary>
        /// <param name="parentProjectId">Project Id for which to get Riser data.</param>
        private void FetchRiserList(uint parentProjectId)
        {
            // A project that has never been saved has no stored risers, so the list is left as it
            // is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (var riserProvider = DataAccessManager.NewProjectProvider("sel_RiserInParent"))
                {
                    // Add Parameters
                    riserProvider.Add("@InpParentID", parentProjectId);

                    // Create reader
                    var reader = riserProvider.ExecuteReader();
                    // List-changed events are switched off while rows are added and switched back
                    // on afterwards.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        Riser riser = Riser.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Skips ids queued for deletion, which come back null, and risers whose
                        // parent is another project.
                        if (riser != null && riser.BelridorParent.Equals(this.OwnerOfTheList))
                        {
                            this.Add(riser);
                        }
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds a NEW unsaved Riser to the list.
        /// </summary>
        /// <returns>New Riser object.</returns>
        public override Riser AddNew()
        {
            // Uses the next generated name; label and colour are derived from it in the Riser
            // constructor.
            Riser newRiser = Riser.Create(this.GetNextObjectName(1), this.OwnerOfTheList, isUnspecifiedRiser: false);
            this.Add(newRiser);

            return newRiser;
        }

        /// <summary>
        /// Adds a NEW unsaved Riser to the list with name passed.
        /// </summary>
        /// <param name="name">Name of the Riser.</param>
        /// <returns>New Riser object.</returns>
        public override Riser AddNew(string name)
        {
            Riser newRiser = Riser.Create(name, this.OwnerOfTheList, isUnspecifiedRiser: false);
            this.Add(newRiser);
            return newRiser;
        }

        internal Riser AddUnspecifiedRiser()
        {
            // The fixed name gives the label "UR", and the unspecified flag keeps this riser out
            // of colour-usage counting.
            Riser unspecifiedRiser = Riser.Create("Unspecified Riser", this.OwnerOfTheList, isUnspecifiedRiser: true);
            this.Add(unspecifiedRiser);
            return unspecifiedRiser;
        }
    }
}
