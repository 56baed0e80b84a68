/*
 * Holds the preset assignments of one owner: a preset, area scene, shade group scene or area mode.
 * It loads them from the cache, or from the project database when nothing is cached and the owner
 * is already stored. New assignments are always created with the list's owner as parent and then
 * appended or inserted at an index. A lookup by assigned object returns the first match by
 * reference.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using BelridorDataReader = Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader;

namespace Belridor.Gulliver.DomainObjects
{
    internal class PresetAssignmentList : DomainObjectListBase<PresetAssignment, ProjectDomainObjectBase>
    {
        public PresetAssignmentList(ProjectDomainObjectBase parent,string listName)
            : base(parent,listName)
        {
            // The localized base name is also used in the error raised for an unknown owner type.
            DefaultItemBaseName =
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.
                                                                         TorlanorDomainObjectsPresetAssignmentPresetAssignmentBaseName,
                                                                     null);
        }

        /// <summary>
        /// The owner must be set. Before loading, it is replaced by a freshly fetched instance of
        /// its concrete type, and any owner type not listed throws. Both area mode object types
        /// fetch an AreaMode.
        /// </summary>
        public override void Fetch()
        {
            if (OwnerOfTheList == null)
            {
                throw new BelridorException(I18NStringKey.TorlanorDomainObjectsListOwnerMusnotBeNull);
            }

            switch (OwnerOfTheList.ObjectType)
            {
                case ObjectType.Preset:
                    OwnerOfTheList = Preset.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.Scene:
                    OwnerOfTheList = Scene.FetchScene(OwnerOfTheList.Id);
                    break;
                case ObjectType.SceneTemplate:
                    OwnerOfTheList = SceneTemplate.FetchSceneTemplate(OwnerOfTheList.Id);
                    break;
                case ObjectType.AreaMode:
                case ObjectType.AreaModeProgrammingModel:
                    OwnerOfTheList = AreaMode.Fetch(OwnerOfTheList.Id);
                    break;
                default:
                    throw new BelridorException(I18NStringKey.TorlanorDomainObjectsUndefinedListOwnerType,
                                              OwnerOfTheList.ObjectType.ToString(), DefaultItemBaseName);
            }

            FetchPresetAssignmentList(OwnerOfTheList.Id, OwnerOfTheList.ObjectType);
        }

        private void FetchPresetAssignmentList(uint parentId, ObjectType parentObjectType)
        {
            // Saves the owner's current suppression flag and restores it after loading. Every add
            // during the load runs with list-changed events suppressed, and a caller that had
            // already suppressed them keeps them suppressed.
            bool explictFetch = OwnerOfTheList.SuppressListChangedEvent;
            OwnerOfTheList.SuppressListChangedEvent = true;

            CacheGetAllChildrenResult presetAssigmentsInCache =
                Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.PresetAssignment);

            // Any cache status other than AllObjectsNotLoaded is trusted, and the list is built from the
            // cached children without querying the database.
            if (presetAssigmentsInCache.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                CreateListFromMemory(presetAssigmentsInCache, new[] { ObjectType.PresetAssignment }, true);
            }
            else if (!OwnerOfTheList.IsNew)
            {
                // Rows come from sel_PresetAssignmentsInPreset, filtered by the parent id and the
                // parent's object type passed as a byte. Each row yields a cached instance when
                // one exists, else a new one.
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_PresetAssignmentsInPreset"))
                {
                    db.Add("@InpParentID", parentId);
                    db.Add("@InpParentType", (byte)parentObjectType);

                    BelridorDataReader reader = db.ExecuteReader();

                    while (reader.Read())
                    {
                        PresetAssignment presetAssignment = PresetAssignment.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(presetAssignment);
                    }
                }
            }

            OwnerOfTheList.SuppressListChangedEvent = explictFetch;
        }

        /// <summary>
        /// Every AddNew and InsertNew overload makes the assignment with this list's owner as
        /// parent. They differ only in whether a command type, a command group or neither is passed
        /// to Create, and in appending versus inserting at an index.
        /// </summary>
        public PresetAssignment AddNew(IAssignableObject assignableObject)
        {
            PresetAssignment item = PresetAssignment.Create(OwnerOfTheList, assignableObject);
            Add(item);
            return item;
        }

        public PresetAssignment InsertNew(int index, IAssignableObject assignableObject)
        {
            PresetAssignment item = PresetAssignment.Create(OwnerOfTheList, assignableObject);
            Insert(index, item);
            return item;
        }

        public PresetAssignment AddNew(IAssignableObject assignableObject,
                                       Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType assignmentCommandType)
        {
            PresetAssignment item = PresetAssignment.Create(OwnerOfTheList, assignableObject, assignmentCommandType);
            Add(item);
            return item;
        }

        public PresetAssignment InsertNew(int index, IAssignableObject assignableObject, Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType assignmentCommandType)
        {
            PresetAssignment item = PresetAssignment.Create(OwnerOfTheList, assignableObject, assignmentCommandType);
            Insert(index, item);
            return item;
        }

		public PresetAssignment AddNew(IAssignableObject assignableObject,
							Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandGroup assignmentCommandGroup)
		{
			PresetAssignment item = PresetAssignment.Create(OwnerOfTheList, assignableObject, assignmentCommandGroup);
			Add(item);
			return item;
		}

		public PresetAssignment InsertNew(int index, IAssignableObject assignableObject, 
			Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandGroup assignmentCommandGroup)
		{
			PresetAssignment item = PresetAssignment.Create(OwnerOfTheList, assignableObject, assignmentCommandGroup);
			Insert(index, item);
			return item;
		}

		/// <summary>
		/// Uses == on an interface type, which compares references. Returns the first match, or
		/// null when nothing matches.
		/// </summary>
		public PresetAssignment GetPresetAssignmentForAssignableObject(IAssignableObject assignableObjectToLookFor)
        {
            foreach (PresetAssignment presetAssignment in this)
            {
                if (presetAssignment.AssignableObject == assignableObjectToLookFor)
                {
                    return presetAssignment;
                }
            }

            return null;
        }
    }
}
