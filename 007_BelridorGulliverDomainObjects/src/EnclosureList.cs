/*
 * Maintains the enclosures belonging to one area and keeps that area, the area an enclosure came
 * from, and their drawings consistent whenever the list changes. Loading goes through Fetch and
 * FetchEnclosureList: they read from the cache when it already holds this area's children, or
 * otherwise from a project database query. New enclosures enter through the AddNew and InsertNew
 * overloads, which either generate a numbered default name or take the caller's name. Every
 * insertion passes through InsertItem, which compares the enclosure's area before and after
 * insertion to detect a move. On a move it re-associates third-party devices, refreshes
 * cross-sheet references, revalidates both areas and renames the enclosure when its name would
 * clash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// List of Enclosures.
    /// </summary>
    internal class EnclosureList : DomainObjectListBase<Enclosure, Area>
    {
        /// <summary>
        /// Constructor: takes in the parent Area and the name of the list.
        /// </summary>
        /// <param name="parent">parent Area.</param>
        /// <param name="listName">Name of the list.</param>
        public EnclosureList(Area parent, string listName) : base(parent, listName)
        {
            // Fallback base name for generated item names, read from a localized string so it
            // follows the UI language.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EnclosuresAreaDefaultItem);
        }

        /// <summary>
        /// This will populate the list.
        /// </summary>
        public override void Fetch()
        {
            // The id is captured first because OwnerOfTheList is replaced below, and
            // FetchEnclosureList may also replace it while reading from the database.
            uint id = this.OwnerOfTheList.Id;
            Area area = Area.Fetch(id);
            this.FetchEnclosureList(id);
            // The owner becomes the freshly fetched area from the line above, whatever
            // FetchEnclosureList assigned in between.
            this.OwnerOfTheList = (Area)area;
        }

        /// <summary>
        /// Inserts item at the collection: Overrides base item method.
        /// </summary> 
        /// <param name="index">index where insertion is to be made.</param>
        /// <param name="item">item to be inserted.</param>
        protected override void InsertItem(int index, Enclosure item)
        {
            if (item == null)
            {
                // A null enclosure is ignored silently, so nothing is inserted and no validation
                // runs.
                return;
            }
            // Read before the base insertion, while the enclosure still hangs under its previous
            // area; the ancestor read again afterwards is compared with this one to tell whether
            // the enclosure moved.
            Area oldParent = (Area)item.GetAncestorObject(ObjectType.Area);

            AreaItemType[] oldParentListItemToValidate = null;
            // The items to revalidate are gathered while the enclosure is still in its old area,
            // and only when that list owner is not suppressing change events, such as during a
            // bulk load. Otherwise the array stays null.
            if (!this.OwnerOfTheList.SuppressListChangedEvent)
            {
                oldParentListItemToValidate = oldParent.GetAreaItemToValidateForEnclosure(item).Distinct().ToArray();
            }

            //insertes item into the list.
            base.InsertItem(index, item);

            Area newParent = (Area)item.GetAncestorObject(ObjectType.Area);
            if (oldParent.Id != newParent.Id)
            {
                // Third-party devices inside the enclosure are detached from the old area before
                // being attached to the new one, so per-area registrations follow the move.
                foreach (EnclosureDevice enclosureDevice in item.GetEnclosureDevices())
                {
                    if (enclosureDevice.IsThirdPartyDevice)
                    {
                        ((ThirdPartyDevice)enclosureDevice).OnAreaUnAssociated(oldParent);
                        ((ThirdPartyDevice)enclosureDevice).OnAreaAssociated(newParent);
                    }
                }
                this.UpdateAllConnectedObjectReferenceText(item);
                // The old area is validated with false and the new area below with true, using
                // item types collected before the move.
                oldParent.ValidateAreaItems(false, oldParentListItemToValidate);
            }

            // Validation of the new area is skipped while it is suppressing change events, for
            // example while FetchEnclosureList is filling it.
            if (!newParent.SuppressListChangedEvent)
            {
                AreaItemType[] newParentListItemToValidate = newParent.GetAreaItemToValidateForEnclosure(item).Distinct().ToArray();
                newParent.ValidateAreaItems(true, newParentListItemToValidate);
            }
            
            // Runs after validation, so the enclosure is renamed only once it already sits in this
            // list.
            this.RenameItemOnMove(item, oldParent);
        }

        protected override IList<Enclosure> GetExistingItems()
        {
            List<Enclosure> existingList = this.Items.ToList();
            // For RadioRa3 products the set of existing items also includes every enclosure in the
            // project that is the parent of a processor, not just those in this area. Distinct
            // removes the ones counted twice.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
            {
                existingList.AddRange(Project.Fetch().GetRootArea().GetAllProcessors().Select(proc => proc.BelridorParent).OfType<Enclosure>());
            }

            return existingList.Distinct().ToList();
        }

        /// <summary>
        /// Sets the cross reference to the connected objects/connected components of the moved enclosure.
        /// </summary>
        /// <param name="item">Enclosure item.</param>
        private void UpdateAllConnectedObjectReferenceText(Enclosure item)
        {
            // An enclosure that has its own drawing object refreshes all of its cross-sheet
            // references itself, and the connection walk below is then skipped.
            GraphicalDomainObjectBase graphicalObject = item.GetAssignedGraphicalObject();
            if (graphicalObject != null)
            {
                graphicalObject.UpdateAllCrossSheetReferences();
                return;
            }

            // Without its own drawing, the enclosure collects the drawings of its directly
            // connected objects and of the owners of every connection on its connectables. Each of
            // those then adds or removes its reference note; entries without a drawing are dropped
            // by the OfType filters.
            List<GraphicalDomainObjectBase> graphicalobjects = new List<GraphicalDomainObjectBase>();
            // connected objects
            graphicalobjects.AddRange(item.GetConnectedObjects().
                Select(connectable => connectable.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());
            // connected components
            graphicalobjects.AddRange(item.GetConnectables().
                SelectMany(connectable => connectable.ConnectedTo()).
                Select(connectedTo => connectedTo.ConnectionOwner).OfType<IConnectionOwner>().
                Select(connectionOwner => connectionOwner.GetAssignedGraphicalObject()).OfType<GraphicalDomainObjectBase>());
            // update reference text for this graphical objects.
            graphicalobjects.ForEach(graphicalObject => graphicalObject.AddOrRemoveReferenceNote());
        }

        /// <summary>
        /// Method to fetch enclosure list.
        /// </summary>
        /// <param name="parentAreaId"> for which enclosure list to be fetched</param>
        private void FetchEnclosureList(uint parentAreaId)
        {
            // Change events stay suppressed for the whole load, so each Add neither validates the
            // area nor renames the item. They are switched back on at the end.
            this.OwnerOfTheList.SuppressListChangedEvent = true;
            var cachePopulateInfo = Cache.GetCache().GetAllChildren(this.OwnerOfTheList.Id, ObjectType.Enclosure);
            // Any cache status other than AllObjectsNotLoaded means the cache already knows this area's
            // enclosures, so the list is built from memory and the database is not queried.
            if (cachePopulateInfo.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                this.CreateListFromMemory(cachePopulateInfo, new ObjectType[] { ObjectType.Enclosure }, true);
            }
            else
            {
                //if new parent area not inserted childs will be null ...
                if (!this.OwnerOfTheList.IsNew)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_EnclosuresInArea"))
                    {
                        provider.Add("@AreaID", parentAreaId);
                        IBelridorDataReader reader = provider.ExecuteReader();
                        // The owner is refetched by id so that the parent comparison below tests
                        // against the same area instance that fetched enclosures report.
                        this.OwnerOfTheList = (Area)(Area.Fetch(parentAreaId));
                        //read data...
                        while (reader.Read())
                        {
                            Enclosure enclosure = Enclosure.CreateNewIfNotInCacheElseReturnCachedVersion(reader);                           
                            // Rows whose enclosure cannot be created, or whose parent is not this
                            // area, are skipped rather than added.
                            if(enclosure != null && enclosure.BelridorParent.Equals(this.OwnerOfTheList))
                            {
                                this.Add(enclosure);
                            }
                        }
                    }
                }
            }
            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }

        /// <summary>
        /// Method to add new enclosures to the list.
        /// </summary>
        /// <param name="modelInfo">enclosure moelinfo <see cref="ModelInfo"/></param>
        /// <returns>returns newly added <see cref="Enclosure"/> instance.</returns>
        public Enclosure AddNew(ModelInfo modelInfo)
        {
            // The name is generated from the model before creation, so it counts the enclosures
            // already in the list.
            Enclosure tempEnclosure = Enclosure.Create(this.GetNextDefaultName(modelInfo, null), modelInfo, this.OwnerOfTheList);
            base.Add(tempEnclosure);
            return tempEnclosure;
        }

        /// <summary>
        /// Method to add items which are not there in the project.
        /// Example: oblania/shrade
        /// called from DataMigration class for oblania scene project (version 11 and above)
        /// To add items directly to the list without updating to DB
        /// </summary>
        /// <param name="device">device from the enclosure list</param>
        /// <returns>returns <see cref="Enclosure"/></returns>
        public Enclosure AddNew(EnclosureDevice device)
        {
            // Takes the name through GetNextAvailableNameIfExistsInList for the device, then adds
            // the enclosure with base.Add.
            Enclosure tempEnclosure = Enclosure.Create(this.GetNextAvailableNameIfExistsInList(device), device, this.OwnerOfTheList);
            base.Add(tempEnclosure);
            return tempEnclosure;
        }

        /// <summary>
        /// Method to insert a new enclosures to the list at the specified index.
        /// </summary>
        /// <param name="index">index where insertion is to be made.</param>
        /// <param name="modelInfo">enclosure moelinfo <see cref="ModelInfo"/></param>
        /// <returns>returns newly added <see cref="Enclosure"/> instance.</returns>
        public Enclosure InsertNew(int index, ModelInfo modelInfo)
        {
            Enclosure tempEnclosure = Enclosure.Create(this.GetNextDefaultName(modelInfo, null), modelInfo, this.OwnerOfTheList);
            this.Insert(index, tempEnclosure);
            return tempEnclosure;
        }

        /// <summary>
        /// Method to get next available default name for the object to be added to this list.
        /// In case of radio ra2 :contains enclosures and edevices whose names are not important.
        /// Tempname is used for passing to a common method, so the name will be reset while parsing cdl.
        /// Object is stored in BO and name will be swapped while saving.
        /// </summary>
        /// <param name="modelInfo">moelinfo of the object being added.</param>
        /// <param name="ignoreItemHandler">handler deciding which items to ignore, or null.</param>
        /// <returns>string.</returns>
        private string GetNextDefaultName(ModelInfo modelInfo, IgnoreItemDelegate ignoreItemHandler)
        {
            // The number handed to GetNextObjectName defaults to 3. Example: a model with no
            // DefaultName whose first family is GenericDevice gets 1, and its base name comes from
            // the enclosure type's value string.
            int i = 3;            
            string baseName = this.GetBaseName(modelInfo);

            // When the model has its own DefaultName, the number comes from the enclosure type's
            // GetDefaultNameNumLength instead.
            if (modelInfo.DefaultName != null)
            {
                i = modelInfo.EnclosureInfo.EnclosureType.GetDefaultNameNumLength();
            }
            else if (modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.GenericDevice ||
                modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.ECOSYSTEMDEVICE ||
                modelInfo.EnclosureInfo.EnclosureType == EnclosureType.LightFixture)
            {
                i = 1;
            }

            // A value of 0 means the base name is used exactly as it is, without any number.
            if (i == 0)
            {
                return baseName;
            }

            // The handler lets one item, such as an enclosure being renamed, be left out when
            // existing names are checked.
            if(ignoreItemHandler == null)
            {
                return this.GetNextObjectName(baseName, i);
            }
            else
            {
                return this.GetNextObjectName(baseName, i, null, ignoreItemHandler);
            }
        }

        /// <summary>
        /// To get the name preffix of the enclosure item.
        /// </summary>
        /// <param name="modelInfo">moelinfo of the object being added.</param>
        /// <returns>Basename for the enclosure item.</returns>
        internal string GetBaseName(ModelInfo modelInfo)
        {
            string baseName = null;

            // The model's own DefaultName takes priority; only when it is null does the enclosure
            // type supply the prefix.
            if (modelInfo.DefaultName != null)
            {
                baseName = modelInfo.DefaultName;
                
            }
            else
            {
                baseName = modelInfo.EnclosureInfo.EnclosureType.GetValueString();
            }

            return baseName;
        }

        /// <summary>
        /// Method to add new Enclosure to the list with specified name and model info
        /// This method is only used for ra2 radio enclosure, which will have the same name as caseti/pro enclosure.
        /// Since 10.1 there is no difference in model info names between enclosures and its eqvivalent radio enclosures.
        /// </summary>
        /// <param name="name">Enclosures name</param>
        /// <param name="modelInfo">enclosure moelinfo.</param>
        /// <returns>returns new Enclosure added..</returns>
        public Enclosure AddNew(string name, ModelInfo modelInfo)
        {
            // The caller's name is used as given, with no uniqueness check here.
            Enclosure tempEnclosure = Enclosure.Create(name, modelInfo, this.OwnerOfTheList);
            base.Add(tempEnclosure);
            return tempEnclosure;
        }

        /// <summary>
        /// Method to insert new Enclosure using the index specified with the model info and name passed in.
        /// This method is only used for ra2 radio enclosure, which will have the same name as caseti/pro enclosure.
        /// Since 10.1 there is no difference in model info names between enclosures and its eqvivalent radio enclosures.
        /// </summary>
        /// <param name="index">index where the insertion must be carryed out.</param>
        /// <param name="name">Enclosure name</param>
        /// <param name="modelInfo">enclosure moelinfo.</param>
        /// <returns>returns new Enclosure added..</returns>
        public Enclosure InsertNew(int index, string name, ModelInfo modelInfo)
        {
            Enclosure tempEnclosure = Enclosure.Create(name, modelInfo, this.OwnerOfTheList);
            // As with AddNew(string, ModelInfo), the caller's name is not checked before
            // insertion.
            base.Insert(index, tempEnclosure);
            return tempEnclosure;
        }

        /// <summary>
        /// Updates item name if parent in Rinno Ra2Ultra for multi sheet.
        /// This method is for renaming the enclosure while moving between area/sheet.
        /// If the existing name is eg "EQUIPMENT_ENCLOSURE 1" and if EQUIPMENT_ENCLOSURE 1
        /// is present in destination area / sheet divice will be named as EQUIPMENT_ENCLOSURE 3
        /// </summary>
        /// <param name="item">Current Enclosure item.</param>
        /// <param name="oldParent">oldParent Area.</param>
        private void RenameItemOnMove(Enclosure item, Area oldParent)
        {
            // Renaming applies only when the enclosure arrived from a different area; reordering
            // within the same area keeps its name.
            if (!oldParent.Equals(this.OwnerOfTheList))
            {
                // The pattern matches the trimmed base name, one space, then digits only. For base
                // "EQUIPMENT_ENCLOSURE", "EQUIPMENT_ENCLOSURE 1" matches but "EQUIPMENT_ENCLOSURE
                // 1a" does not.
                string baseNamePattern = @"^" + Regex.Escape(this.GetBaseName(item.ModelInfo).Trim()) + @" ([0-9]+)$";

                // When the enclosure moves from an area with a floor plan to one without, and it
                // still carries a generated-style name, a fresh default name is generated with the
                // item itself ignored. In any other move, GetNextAvailableNameIfExistsInList
                // supplies the name.
                if (oldParent.AssociatedGraphicalFloorPlan != null && 
                    this.OwnerOfTheList.AssociatedGraphicalFloorPlan == null && 
                       Regex.IsMatch(item.Name, baseNamePattern))
                {
                    //The logic here can be read as "get name for the enclosure, while ignoring enclosure named enclosure".
                    //which obviously results in name from the first serial number that is not in the list or item being moved.
                    IgnoreItemDelegate ignoreItemHandler = (itemToIgnore) => itemToIgnore.Equals(item);
                    item.Name = this.GetNextDefaultName(item.ModelInfo, ignoreItemHandler);
                }
                else
                {
                    item.Name = this.GetNextAvailableNameIfExistsInList(item);
                }
            }
        }

        protected override void OnItemRemoved(Enclosure item, bool suppressListchangedEvent)
        {
            // The base removal runs first, and the owning area is told about the removal only when
            // change events are not suppressed.
            base.OnItemRemoved(item, suppressListchangedEvent);
            if(!suppressListchangedEvent)
            {
                OwnerOfTheList.OnChildEnclosureRemoved();
            }
        }
    }
}
