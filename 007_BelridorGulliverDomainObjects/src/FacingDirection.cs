/*
 * Models one facing direction: an angle in whole degrees, owned by the domain or by a
 * HyperionInfo, to which shade groups are assigned. Every load path, whether Fetch by id or a
 * reader row during a database load, goes through FetchInternal. FetchInternal skips objects
 * queued for deletion, reuses the cached instance, or builds a new one that fills itself from the
 * database and then adds itself to the cache. Property writes reach SetPropertyInternal, which
 * prevalidates them before changing a field. The assigned shade groups are read from the database
 * on first use, and WriteProperties emits the saved values, with the angle both as stored and
 * scaled by ten.
 */
using System;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Business Rule:
	/// DBFetch sets the sortOrder to reflect the database.
	/// </summary>
	public class FacingDirection : ProjectDomainObjectBase
	{
		/// <summary>
		/// Angle in whole degrees; the processor receives it multiplied by ten through
		/// GetDirectionForProcessor.
		/// </summary>
		private ushort direction;
		/// <summary>
		/// Stays null until the AssociatedShadeGroups getter first runs and loads it from the
		/// database.
		/// </summary>
		private AssociationList<ShadeGroup, FacingDirection> associatedShadeGroups;

		/// <summary>
		/// Bare instance for the load path only; FetchInternal fills it through DBFetch or
		/// InitializeFromDatabase.
		/// </summary>
		private FacingDirection()
		{
			ObjectType = ObjectType.FacingDirection;
		}

		/// <summary>
		/// A new, unsaved facing direction; its angle starts at the configured default rather than
		/// at zero.
		/// </summary>
		private FacingDirection(string name, ProjectDomainObjectBase belridorParent) :
			base(ObjectType.FacingDirection, name, belridorParent)
		{
			this.direction = HyperionDefaultsConfiguration.Instance.FacingDirection;
		}

		#region Static

		/// <summary>
		/// Runs once for the type and registers business rules for DeleteCommand and for the Name
		/// and Direction properties.
		/// </summary>
		static FacingDirection()
		{
			LastFacingDirectionCannotBeDeleted.Create(typeof(DeleteCommand), typeof(FacingDirection), I18NStringKey.CannotDeleteLastFacingDirection);
			FacingDirectionNameUniqueAtSameLevel.Create(typeof(FacingDirection), "Name", I18NStringKey.FacingDirectionAlreadyAlreadyInUse);
			FacingDirectionAngleValidationRule.Create(typeof(FacingDirection), "Direction", I18NStringKey.FacingDirectionAngleInvalidRangeMessage);
		}

		/// <summary>
		/// Returns null for an id queued for deletion, so callers must handle null. A cached
		/// instance is returned as is, and the reader row is then ignored. Otherwise a new instance
		/// is filled from the given row or, when reader is null, by its own query for the id.
		/// </summary>
		private static FacingDirection FetchInternal(uint id, IBelridorDataReader reader)
		{
			if (DeleteManager.IsContained(ObjectType.FacingDirection, id))
			{
				return null;
			}

			FacingDirection facingDirection = Cache.GetCache().Get(ObjectType.FacingDirection, id) as FacingDirection;

			if (facingDirection == null)
			{
				facingDirection = new FacingDirection();

				if (reader == null)
				{
					facingDirection.DBFetch(id);
				}
				else
				{
					facingDirection.InitializeFromDatabase(reader);
				}
			}
			return ValidateAndReturn(facingDirection);
		}
		#endregion

		#region Property

		public ushort Direction
		{
			get { return direction; }
			// The setter assigns nothing itself; the field changes only in the Direction case of
			// SetPropertyInternal.
			set { SetProperty("Direction", value); }
		}
		#endregion

		#region Factory Methods/Constructors

		/// <summary>
		/// Creates a new FacingDirection & sets the <paramref name="belridorParent"/> to the passed parent
		/// This is called from AddCommand
		/// </summary>
		internal static FacingDirection Create(string name, ProjectDomainObjectBase belridorParent)
		{
			return new FacingDirection(name, belridorParent);
		}

		/// <summary>
		/// Creates a new FacingDirection if not already present in cache else return the cached FacingDirection
		/// This Method is called while loading the DB.
		/// </summary>
		internal static FacingDirection CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			// The reader must be positioned on a row that holds a FacingDirectionID column.
			return FetchInternal(GetFacingDirectionIdFromReader(reader), reader);
		}

		/// <summary>
		/// Fetches the FacingDirection based on its id, creating a new one if does not exist in cache.
		/// </summary>
		public static FacingDirection Fetch(uint id)
		{
			return FetchInternal(id, null);
		}

		public static uint GetFacingDirectionIdFromReader(IBelridorDataReader reader)
		{
			// GetUInt32 gives a nullable value, so .Value throws when the column is null.
			return reader.GetUInt32("FacingDirectionID").Value;
		}

		/// <summary>
		/// Does DB fetch from the database for this FacingDirection
		/// </summary>
		protected void DBFetch(uint id)
		{
			// Only the first row is read; if the query finds none, the object keeps its defaults
			// and is never added to the cache.
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_FacingDirection"))
			{
				provider.Add("@InpFacingDirectionID", id);
				IBelridorDataReader reader = provider.ExecuteReader();

				if (reader.Read())
				{
					InitializeFromDatabase(reader);
				}
			}
		}
		#endregion
		#region IDomainObject Interface Implementation

		/// <summary>
		/// Fields are set directly, not through properties, with events suppressed so that loading
		/// raises no change notifications. MarkOld then flags the object as already stored. It
		/// enters the cache last, so later fetches of this id return this instance.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			//Business Rule: Disable events
			SuppressEvent = true;

			// Initialize DomainObject Attributes
			id = GetFacingDirectionIdFromReader(reader);
			uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
			SetWhereUsed(whereUsedID);
			name = reader.GetNotNullString("Name");
			sortOrder = reader.GetNotNullInt32("SortOrder");
			direction = reader.GetNotNullUInt16("Direction");
			needsTransfer = reader.GetBool("NeedsTransfer");
			uint? parentId = reader.GetUInt32("ParentId");
			// ParentType must not be null because .Value throws otherwise, while a null ParentId
			// is passed on as is.
			SetParent((ObjectType)reader.GetUInt16("ParentType").Value, parentId);
			//Override the standard facing direction name when the parent is the domain
			if (BelridorParent.ObjectType == ObjectType.Domain)
			{
				// Runs after SetParent because it reads BelridorParent; a domain-owned direction
				// always shows the localized default name, whatever Name was stored.
				name = DomainObjectBase.stringManager.GetString(I18NStringKey.FacingDirectionSceneDefaultName);
			}

			MarkOld();

			//Business Rule: Enable Events
			SuppressEvent = false;

			// Add the FacingDirection to the cache
			Cache.GetCache().Add(this);
		}

		/// <summary>
		/// The parent is kept as a lazy reference resolved by Domain.Fetch or HyperionInfo.Fetch;
		/// any other parent type throws.
		/// </summary>
		protected override void SetParent(ObjectType parentObjectType, uint? parentID)
		{
			switch (parentObjectType)
			{
				case ObjectType.Domain:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
					break;
				case ObjectType.HyperionInfo:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, HyperionInfo.Fetch));
					break;
				default:
					throw new BelridorInvalidArgumentException(I18NStringKey.InvalidParentTypeSettingParentForObject, parentObjectType.ToString());
			}
		}

		protected override void DeleteDescendants()
		{
			// None
		}

		/// <summary>
		/// PreValidate runs before anything changes, and the method returns the value held before
		/// the write. A Direction equal to the current one changes nothing and marks nothing dirty.
		/// Convert.ToUInt16 throws OverflowException for values outside 0 to 65535, such as -5.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
			object retVal;

			switch (propertyName)
			{
				case "Direction":
					retVal = Direction;
					ushort newDirection = Convert.ToUInt16(propertyValue);
					if (direction != newDirection)
					{
						direction = newDirection;
						RaisePropertyChangeAndMarkDirty("Direction");
					}
					break;
				default:
					retVal = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return retVal;
		}
		/// <summary>
		/// Copies the parent's transfer target. When the parent has processors and a master
		/// processor, this object is mapped to the same ones; otherwise only its id is registered.
		/// </summary>
		public override void CompileProcessorsToTransferTo()
		{
			ReadOnlyCollection<uint> belridorParentProcessorsToTransferTo = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
			uint? belridorParentMasterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;

			if (belridorParentProcessorsToTransferTo.Count > 0 && belridorParentMasterProcessorId.HasValue)
			{
				ObjectToProcessorMap.Add(this, belridorParentProcessorsToTransferTo, belridorParentMasterProcessorId);
			}
			else
			{
				ObjectToProcessorMap.Add(Id);
			}
		}

		/// <summary>The value of direction(relative to target) for the backend. 
		/// Multiplied by ten to support 0.1 degree precision.
		/// </summary>
		internal ushort GetDirectionForProcessor()
		{
			// The product is computed as an int and cast back; for example, 45 degrees becomes
			// 450.
			return (ushort)(this.Direction * 10);
		}

		/// <summary>
		/// Only shade groups can be assigned. Touching AssociatedShadeGroups may first load the
		/// existing assignments from the database.
		/// </summary>
		internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
		{
			if (itemToAssign.ObjectType == ObjectType.ShadeGroup)
			{
				AssociatedShadeGroups.AddItem((ShadeGroup)itemToAssign);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.AssigningInvalidObjectToGivenObject, typeof(FacingDirection).ToString());
			}
		}

		internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
		{
			if (itemToUnassign.ObjectType == ObjectType.ShadeGroup)
			{
				AssociatedShadeGroups.RemoveItem((ShadeGroup)itemToUnassign);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.AssigningInvalidObjectToGivenObject, typeof(FacingDirection).ToString());
			}
		}

		/// <summary>
		/// Used by FetchAssociatedShadeGroups for rows read from the database; only shade groups
		/// are accepted.
		/// </summary>
		internal override void LoadItemInternal(DomainObjectBase itemToLoad)
		{
			if (itemToLoad.ObjectType == ObjectType.ShadeGroup)
			{
				AssociatedShadeGroups.LoadItem((ShadeGroup)itemToLoad);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.AssigningInvalidObjectToGivenObject, typeof(FacingDirection).ToString());
			}
		}
		/// <summary>
		/// Id and NeedsTransfer are written even for a deleted object, which stops there. The angle
		/// goes out twice, as stored and as the processor value, for example 90 and 900.
		/// </summary>
		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", Id);
			writer.Write("NeedsTransfer", NeedsTransfer);

			if (IsDeleted)
			{
				return;
			}

			writer.Write("WhereUsedId", GetWhereUsedId());
			writer.Write("ObjectType", (ushort)ObjectType);
			writer.Write("ParentId", BelridorParent.Id);
			writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
			writer.Write("DesignRevision", (ushort)1);
			writer.Write("DatabaseRevision", DatabaseRevision);
			writer.Write("SortOrder", SortOrder);
			writer.Write("Name", Name);
			writer.Write("Direction", Direction);
			writer.Write("DirectionForProcessor", GetDirectionForProcessor());
		}

		/// <summary>
		/// Walks every row of every result set. Each row yields a cached or newly loaded object,
		/// and the returned objects are discarded because the cache holds them.
		/// </summary>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.ReaderCannotBeNull, "reader");
			}

			while (reader.Read())
			{
				CreateNewIfNotInCacheElseReturnCachedVersion(reader);
			}

			while (reader.NextResult())
			{
				while (reader.Read())
				{
					CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}
			}
		}

		#endregion

		#region Shade Group Association
		/// <summary>
		/// Loads on first access, so any read of the assignments may query the database.
		/// </summary>
		private AssociationList<ShadeGroup, FacingDirection> AssociatedShadeGroups
		{
			get
			{
				if (associatedShadeGroups == null)
				{
					FetchAssociatedShadeGroups();
				}
				return associatedShadeGroups;
			}
		}

		/// <summary>
		/// Loading must not leave this object or the loaded shade groups dirty, so each one's prior
		/// dirty state is kept and restored. SuppressEvent is put back to its earlier value rather
		/// than to false, because this may run inside another load.
		/// </summary>
		private void FetchAssociatedShadeGroups()
		{
			bool isPreviouslyDirty = false;
			bool oldSuppressEvent = this.SuppressEvent;
			SuppressEvent = true;
			isPreviouslyDirty = this.IsDirty;
			// Created before the query so that LoadItemInternal, which reads
			// AssociatedShadeGroups, finds a list and does not start this fetch again.
			associatedShadeGroups = new AssociationList<ShadeGroup, FacingDirection>(this, "AssociatedShadeGroups");
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ShadeGroupForFacingDirection"))
			{
				provider.Add("@InpFacingDirectionID", Id);
				IBelridorDataReader reader = provider.ExecuteReader();
				while (reader.Read())
				{
					ShadeGroup shadegroup = ShadeGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
					var oldRoomIsDirty = shadegroup.IsDirty;
					LoadItemInternal(shadegroup);

					// A shade group that was dirty before keeps its pending changes; every loaded
					// one is marked as stored.
					if (!oldRoomIsDirty)
					{
						shadegroup.MarkClean();
					}
					shadegroup.MarkOld();
				}
			}

			if (!isPreviouslyDirty)
			{
				MarkClean();
			}
			SuppressEvent = oldSuppressEvent;
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<ShadeGroup> GetAssignedShadeGroups()
		{
			return AssociatedShadeGroups.GetContents();
		}

		public BelridorObservableReadOnlyCollection<ShadeGroup> ObservableAssignedShadeGroups
		{
			get
			{
				return AssociatedShadeGroups.GetObservableContents();
			}
		}

		public void UnassignShadeGroup(ShadeGroup shadeGroup)
		{
			// Assignment changes go through commands rather than through the list itself.
			UnassignItemCommand command = new UnassignItemCommand(this, shadeGroup);
			command.Execute();
		}
		public void AssignShadeGroup(ShadeGroup shadeGroup)
		{
			AssignItemCommand assignCommand = new AssignItemCommand(this, shadeGroup);
			assignCommand.Execute();
		}
		#endregion
	}
}
