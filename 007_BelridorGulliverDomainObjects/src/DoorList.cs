/*
 * Holds the doors owned by one Area. New doors are named from a localized base text, and saved
 * doors are fetched with sel_DoorInArea, reusing any instances already in the cache.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// DoorList class
    /// </summary>
    public class DoorList : DomainObjectListBase<Door, Area>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoorList" /> class.
        /// </summary>
        /// <param name="parent">The area owning the Doors</param>
        /// <param name="listName">Name of the list</param>
        public DoorList(Area parent, string listName)
            : base(parent, listName)
        {
            // The localized door text is the base from which GetNextObjectName builds new door
            // names.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TextDoor, null);
        }

        /// <summary>
        /// To add a new Door to the list of Doors under an Area
        /// </summary>
        /// <returns>Returns Door object added</returns>
        internal Door AddNewDoor()
        {
            // Door.Create does not add the door anywhere, so it is added to this list right after
            // creation.
            Door tempDoor = Door.Create(this.GetNextObjectName(3), this.OwnerOfTheList);

            this.Add(tempDoor);
            return tempDoor;
        }

        /// <summary>
        /// To fetch the list of Doors under the Area
        /// </summary>
        public override void Fetch()
        {
            // An area that is still new has no stored doors, so the database query is skipped.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (var db = DataAccessManager.NewProjectProvider("sel_DoorInArea"))
                {
                    db.Add("@InpParentID", this.OwnerOfTheList.Id);
                    var reader = db.ExecuteReader();

                    // List-changed events are suppressed while the rows are added and turned back
                    // on afterwards.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        this.Add(Door.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
    }
}
