/*
 * Holds the available options of one owner. It loads them from the database when the owner is not
 * new and creates new ones with that owner as their parent. Fetch first fetches the owner again by
 * its type and id, then fills the list from the rows that name that owner.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class represents AvailableOption items list
    /// </summary>
    internal class AvailableOptionList : DomainObjectListBase<AvailableOption, ProjectDomainObjectBase>
    {
        public AvailableOptionList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // New items with no given name are named from this localized base name.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AvailableOption, null);
        }

        /// <summary>
        /// The owner is fetched again by its type, and the replacement becomes the list's owner. An
        /// owner type not listed here is kept unchanged.
        /// </summary>
        public override void Fetch()
        {
            uint parentId = this.OwnerOfTheList.Id;

            switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                    this.OwnerOfTheList = EnclosureDevice.Fetch(parentId);
                    break;
                case ObjectType.ControlStation: 
                case ObjectType.RemoteUnit:
                case ObjectType.RepeaterUnit:
                case ObjectType.ControlStationDevice:
                    this.OwnerOfTheList = ControlStationDevice.Fetch(parentId);
                    break;
                case ObjectType.Processor:
                    this.OwnerOfTheList = Processor.FetchProcessor(parentId);
                    break;
                case ObjectType.Enclosure:
                    this.OwnerOfTheList = Enclosure.Fetch(parentId);
                    break;
                case ObjectType.ThirdPartyDevice:
                    this.OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(parentId);
                    break;
            }

            // The owner's id is taken before the owner is replaced, so the query always uses the
            // same id the list started with.
            this.FetchAvailableOptionList(parentId);
        }

        private void FetchAvailableOptionList(uint parentId)
        {
            // A new owner has no saved rows, so no query is made and the list stays empty.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider databaseProvider = DataAccessManager.NewProjectProvider("sel_AvlOptionInDevice"))
                {
                    databaseProvider.Add("@ParentDomainID", parentId);

                    IBelridorDataReader reader = databaseProvider.ExecuteReader();
                    // List change events are held back while the rows are loaded and switched on
                    // again after the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        // Gives the cached instance when one exists, so the same option object is
                        // shared and not duplicated. A row whose option is queued for deletion
                        // yields null, and that row is skipped.
                        AvailableOption availableOption = AvailableOption.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (availableOption != null)
                        {
                            this.Add(availableOption);
                        }
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds a new available optional item to list
        /// </summary>
        public AvailableOption AddNewAvailableOption(ModelInfo availableOptionalInfo)
        {
            // The name comes from GetNextObjectName, and the new item is added at the end of the
            // list.
            AvailableOption availableOption = AvailableOption.Create(GetNextObjectName(3), OwnerOfTheList, availableOptionalInfo);
            this.Add(availableOption);
            return availableOption;
        }

        /// <summary>
        /// Like AddNewAvailableOption, but the new item is put at the given index instead of the
        /// end.
        /// </summary>
        public AvailableOption InsertNewAvailableOption(int index, ModelInfo availableOptionalInfo)
        {
            AvailableOption availableOption = AvailableOption.Create(GetNextObjectName(3), OwnerOfTheList, availableOptionalInfo);
            this.Insert(index, availableOption);
            return availableOption;
        }

        /// <summary>
        /// Uses the given name as is, with no uniqueness check here.
        /// </summary>
        public AvailableOption AddNewAvailableOption(string name, ModelInfo availableOptionalInfo)
        {
            AvailableOption availableOption = AvailableOption.Create(name, OwnerOfTheList, availableOptionalInfo);
            this.Add(availableOption);
            return availableOption;
        }

        public AvailableOption InsertNewAvailableOption(int index, string name, ModelInfo availableOptionalInfo)
        {
            AvailableOption availableOption = AvailableOption.Create(name, OwnerOfTheList, availableOptionalInfo);
            this.Insert(index, availableOption);
            return availableOption;
        }
    }
}
