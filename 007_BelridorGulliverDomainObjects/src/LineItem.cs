/*
 * Keeps one project line item whose model number, description and color live in a swappable
 * properties object, while quantity and unit cost are held on the item itself. Catalogue models
 * use BelridorModelLineItemProperties and free-typed entries use NonBelridorModelLineItemProperties.
 * Every property write goes through SetProperty into SetPropertyInternal, which prevalidates the
 * value, may swap the properties object when a model number starts or stops matching a catalogue
 * entry, and refetches the price. Loading runs from Fetch or LoadAllObjectsFromDB through
 * FetchInternal, which prefers the cache and otherwise fills the item from a row in
 * InitializeFromDatabase. WriteProperties emits the same fields back, and the two sync records are
 * fetched at load, written with the item and deleted with it.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Implements both sync interfaces by owning at most one record of each kind, held in the
	/// fields below.
	/// </summary>
	public class LineItem : ProjectDomainObjectBase, IBelridorCloudSyncable, IMyProjectSyncable
	{
		/// <summary>
		/// Null until fetched at load or created by GetCloudSyncableObjectDetails; WriteProperties
		/// writes it only when it is non-null.
		/// </summary>
		private CloudSyncableObjectDetails cloudSyncableObjectDetails;
		private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap;
		/// <summary>
		/// Null after the private parameterless constructor until InitializeFromDatabase or a
		/// ModelNumber set assigns it; most getters dereference it without a check.
		/// </summary>
		private LineItemPropertiesBase lineItemProperties;
		/// <summary>
		/// Starts at 1, the lower bound of the Quantity range rule.
		/// </summary>
		private int quantity = 1;
		/// <summary>
		/// Kept on the item rather than in lineItemProperties, so it survives a swap of the
		/// properties object unless a case below resets it.
		/// </summary>
		private double unitCost;

		#region Static Constructor

		/// <summary>
		/// Registers the validation rules once per type, before LineItem is first used; the
		/// property names here must match the names passed to SetProperty.
		/// </summary>
		static LineItem()
		{
			// strings
			StringValidationRules.Create(typeof(LineItem), "ModelNumber", I18NStringKey.ERROR_MODELNUMBER_INVALID_LENGTH, "^.{0,50}$");
			// Combined with the rule above, a model number must have between 1 and 50 characters,
			// so an empty string fails.
			StringValidationRules.Create(typeof(LineItem), "ModelNumber", I18NStringKey.ERROR_EMPTY_MODELNUMBER, "^.+$");
			StringValidationRules.Create(typeof(LineItem), "Color", I18NStringKey.ERROR_COLOR_INVALID_LENGTH, "^.{0,50}$");
			StringValidationRules.Create(typeof(LineItem), "Description", I18NStringKey.ERROR_DESCRIPTION_INVALID_LENGTH, "^.{0,255}$");

			// numeric ranges
			RangeValidationRules<double>.Create(typeof(LineItem), "UnitCost", I18NStringKey.ERROR_LINEITEM_INVALID_UNIT_COST, 0d, 2147483647d);
			// Quantity is checked as a double range from 1 to 999 inclusive, so 0 or 1000 would
			// fail this rule.
			RangeValidationRules<double>.Create(typeof(LineItem), "Quantity", I18NStringKey.ERROR_LINEITEM_INVALID_QUANTITY, 1d, 999d);
		}

		/// <summary>
		/// In the shown code only FetchInternal calls this, and the item is filled straight
		/// afterwards from a row.
		/// </summary>
		private LineItem()
		{
			ObjectType = ObjectType.LineItem;
		}

		/// <summary>
		/// A new item starts as a non-catalogue entry with quantity 1 and zero cost.
		/// </summary>
		private LineItem(string name, Area belridorParent)
			: base(ObjectType.LineItem, name, belridorParent)
		{
			lineItemProperties = new NonBelridorModelLineItemProperties(this);
		}

		#endregion

		#region Properties.
		/// <summary>
		/// Returns false for non-catalogue items instead of throwing, unlike BelridorColorInfo and
		/// ModelInfo.
		/// </summary>
		public bool CanApplyColor
		{
			get
			{
				bool value = false;
				if (LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
				{
					value = ((BelridorModelLineItemProperties)lineItemProperties).CanApplyColor;
				}
				return value;
			}
		}

		internal LineItemPropertiesBase LineItemProperties
		{
			get
			{
				return lineItemProperties;
			}
		}

		public int Quantity
		{
			get { return quantity; }
			set { SetProperty("Quantity", value); }
		}

		public LineItemPropertiesType LineItemPropertiesType
		{
			get { return lineItemProperties.LineItemPropertiesType; }
		}

		/// <summary>
		/// Setting trims the value and may switch the item between catalogue and non-catalogue; see
		/// the ModelNumber case in SetPropertyInternal.
		/// </summary>
		public string ModelNumber
		{
			get { return lineItemProperties.ModelNumber; }
			set
			{
				SetProperty("ModelNumber", value);
			}
		}

		public string Description
		{
			get { return lineItemProperties.Description; }
			set { SetProperty("Description", value); }
		}

		public double UnitCost
		{
			get { return unitCost; }
			set { SetProperty("UnitCost", value); }
		}

		public string Color
		{
			get { return lineItemProperties.Color; }
			set { SetProperty("Color", value); }
		}

		/// <summary>
		/// Reading throws for non-catalogue items, so callers check LineItemPropertiesType first.
		/// </summary>
		public ColorInfo BelridorColorInfo
		{
			get
			{
				if (LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
				{
					return ((BelridorModelLineItemProperties)lineItemProperties).BelridorColorInfo;
				}
				else
				{
					throw new BelridorException(I18NStringKey.ERROR_PROPERTYNOTFOUND);
				}
			}
			set { SetProperty("BelridorColorInfo", value); }
		}

		public ModelInfo ModelInfo
		{
			get
			{
				if (LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
				{
					return ((BelridorModelLineItemProperties)lineItemProperties).BelridorModelInfo;
				}
				else
				{
					throw new BelridorException(I18NStringKey.ERROR_MODELINFO_PROPERTYNOTFOUND);
				}
			}
			// The setter uses the property name BelridorModelInfo, not ModelInfo, so validation
			// rules and handlers key on that name; a null value leaves the item unchanged.
			set { SetProperty("BelridorModelInfo", value); }
		}

		/// <summary>
		/// Non-catalogue items are always editable; for the product types checked below, a
		/// catalogue item is also editable when PriceFetcher returns -1, meaning no price was
		/// found.
		/// </summary>
		public bool IsUnitCostEditable
		{
			get
			{
				var canModifyUnitCost = LineItemPropertiesType == LineItemPropertiesType.NonBelridorModel;

			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
			{
				// && binds tighter than ||, and the left operand short-circuits for non-catalogue
				// items, which keeps the ModelInfo getter from throwing.
				canModifyUnitCost = canModifyUnitCost || ModelInfo != null && DomainUtilityFunctions.PriceFetcher(this) == -1;
			}

			return canModifyUnitCost;
			}
		}
		#endregion

		#region Fetch.

		/// <summary>
		/// Returns null for ids queued for deletion, the cached instance when one exists, or else a
		/// new item filled from the reader's current row or, with no reader, by its own query;
		/// every result passes through ValidateAndReturn.
		/// </summary>
		private static LineItem FetchInternal(uint id, IBelridorDataReader reader)
		{
			if (DeleteManager.IsContained(ObjectType.LineItem, id))
			{
				return null;
			}

			LineItem lineItem = Cache.GetCache().Get(ObjectType.LineItem, id) as LineItem;
			if (lineItem == null)
			{
				lineItem = new LineItem();
				if (reader == null)
				{
					lineItem.DBFetch(id);
				}
				else
				{
					lineItem.InitializeFromDatabase(reader);
				}
			}

			return ValidateAndReturn(lineItem);
		}

		internal static LineItem Create(string name, Area belridorParent)
		{
			LineItem lineItem = new LineItem(name, belridorParent);
			return lineItem;
		}

		/// <summary>
		/// Create a new domain object from the reader if not present in the cache else return the cached object.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		internal static LineItem CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
		{
			// The id is read first so the cache can be checked; on a cache hit the rest of the row
			// is left unread.
			uint objectId = GetLineItemIdFromReader(reader);
			LineItem lineItem = FetchInternal(objectId, reader);
			return lineItem;
		}


		public static LineItem Fetch(uint id)
		{
			return FetchInternal(id, null);
		}

		public static uint GetLineItemIdFromReader(IBelridorDataReader reader)
		{
			// Takes .Value of the column, so a null LineItemID throws here.
			return reader.GetUInt32("LineItemID").Value;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Refreshes the unit cost of this LineItem by looking up the cost for this LineItem's Belridor Model with the DPM service
		/// </summary>
		public void RefreshUnitCost()
		{
			ICommand command = new RefreshUnitCostCommand(this);
			command.Execute();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Only catalogue items get a fetched price, and the value can be -1 when none is found;
		/// non-catalogue items keep their entered cost.
		/// </summary>
		private void SetUnitCost()
		{
			if (LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
			{
				unitCost = DomainUtilityFunctions.PriceFetcher(this);
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Raises event after updating the unit cost of the LineItem.
		/// </summary>
		internal void RefreshUnitCostInternal()
		{
			// The price is set before the change is raised, so listeners of UnitCost read the new
			// value.
			this.SetUnitCost();
			this.RaisePropertyChangeAndMarkDirty("UnitCost");
		}

		#endregion

		#region DB Methods

		/// <summary>
		/// Reads one row; if none exists, the item stays unfilled with null properties.
		/// </summary>
		protected void DBFetch(uint id)
		{
			using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_LineItem"))
			{
				provider.Add("@InpLineItemID", id);
				IBelridorDataReader reader = provider.ExecuteReader();
				if (reader.Read())
				{
					this.InitializeFromDatabase(reader);
				}
			}
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Events are suppressed while the fields are filled, so loading raises no property
			// changes.
			SuppressEvent = true;
			id = GetLineItemIdFromReader(reader);
			uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
			this.templateID = reader.GetUInt32("TemplateID");
			this.templateUsedID = reader.GetUInt32("TemplateUsedID");
			this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
			this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
			this.SetWhereUsed(whereUsedId);
			name = reader.GetNotNullString("Name");
			this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			this.sortOrder = reader.GetNotNullInt32("SortOrder");
			ushort lineItemPropertiesType = reader.GetNotNullUInt16("LineItemPropertyType");
			// The stored type code picks the properties class before that class reads its own
			// columns from the same row.
			if (lineItemPropertiesType == (ushort)LineItemPropertiesType.BelridorModel)
			{
				lineItemProperties = new BelridorModelLineItemProperties(this);
			}
			else
			{
				lineItemProperties = new NonBelridorModelLineItemProperties(this);
			}
			lineItemProperties.InitializeFromDatabase(reader);
			this.quantity = reader.GetNotNullInt32("Quantity");
			double lineItemUnitCost = reader.GetDouble("UnitCost");
			// For catalogue items the stored cost is only a fallback: a stored 12.5 with a
			// catalogue price of 15 gives unitCost 15 and marks the item dirty below, while a
			// catalogue result of -1 keeps 12.5 and leaves it clean.
			if (lineItemPropertiesType == (ushort)LineItemPropertiesType.BelridorModel)
			{
				SetUnitCost();

				// Check if the cost is fetched from DPM. If not, set the unitCost to what was present in the DB.
				if (unitCost == -1.0)
				{
					// Cost could not be fetched from DPM. This is possible if the LineItem was created by the resolver with a BelridorModel. So, let us set the cost to use what was present in the DB.
					unitCost = lineItemUnitCost;
				}
			}
			else
			{
				unitCost = lineItemUnitCost;
			}
			// The parent area is resolved lazily through Area.Fetch on first access.
			this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaID"), Area.Fetch));
			// MarkOld and then MarkDirty, so a loaded item is clean unless its price changed since
			// it was saved, in which case the next save writes the new price back.
			this.MarkOld();
			// Mark the LineItem as dirty if the unit cost has changed.
			if (unitCost != lineItemUnitCost)
			{
				this.MarkDirty(false);
			}
			SuppressEvent = false;

			//NOTE: Don't change the ordering.
			Cache.GetCache().Add(this);

			// Both sync records are looked up by the item's Id after the item is cached.
			this.cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(this.Id);
			myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(this.Id);
		}

		/// <summary>
		/// Deleting the item also deletes both sync records.
		/// </summary>
		protected override void DeleteDescendants()
		{
			this.DeleteCloudSyncableObjectDetails();
			DeleteMyProjectItemsToDomainObjectMap();
		}
		#endregion
		#region Property Methods

		/// <summary>
		/// Each case returns the prior value, or null where none is tracked; PreValidate runs on
		/// the raw, untrimmed value before any field changes.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			object oldValue = null;
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

			switch (propertyName)
			{
				case "Quantity":
					oldValue = Quantity;
					var newQuantity = (int)propertyValue;
					// An unchanged quantity returns early without raising a change or marking the
					// item dirty.
					if (quantity == newQuantity)
					{
						break;
					}
					quantity = newQuantity;
					RaisePropertyChangeAndMarkDirty("Quantity");
					break;
				case "ModelNumber":
					if (lineItemProperties != null)
					{
						oldValue = lineItemProperties.ModelNumber;
					}
					var modelNumber = (string)propertyValue;
					// Trimming happens after PreValidate, so " AB-1 " is validated as typed and
					// stored as "AB-1".
					modelNumber = modelNumber.Trim();

					var project = Project.Fetch();
					var lineItems = ProductInfoHelper.GetLineItems(project.GetModelFilterParameters());
					// Matches the catalogue base model number ignoring case, among models allowed
					// in line items; the first hit wins.
					var lineItemBelridorModel = lineItems.FirstOrDefault(mInfo => mInfo.IsSupportedInLineItems() && string.Equals(mInfo.BelridorModelNumberBase, modelNumber, StringComparison.OrdinalIgnoreCase));
					// To restrict MyRoom devices to be added as LineItem when "Enable my room" is not set in project.
					// DeviceFilterDialogBase already have a collection filter function for MyRooms, but it is only called when users change device type in PropertyInspector.
					// Call this again here to take care of the case where user type in the model manually.

				if (lineItemBelridorModel != null &&
						lineItemBelridorModel.FamilyCategoryInfoList != null &&
						lineItemBelridorModel.FamilyCategoryInfoList.Count > 0 &&
						((!project.IsHospitalityDevicesFeatureEnabled && lineItemBelridorModel.FamilyCategoryInfoList[0].IsMyRoomDevice()) || (!project.IsTransferAsMyRoomEnabled && lineItemBelridorModel.FamilyCategoryInfoList[0].FamilyType == FamilyType.MyRoomBridge)))
				{
					// The match is dropped and the text is treated as a non-catalogue model number
					// when the first family category is a room device and hospitality devices are
					// off, or a MyRoomBridge and transfer-as-room is off.
					lineItemBelridorModel = null;
				}

				// get list of model not to be added in Project.
				// check LineItem models available in Project to validate this lineitem entry
				if (lineItemBelridorModel != null && project.GetDPMModelsNotToBeAddedInTheProject().Any(model => model.Id == lineItemBelridorModel.Id))
				{
					// It is likely that LineItem object with the same model id is already added in the project. There should not be duplicates
					// of LineItem added in the project, so by assigning null to lineItemModel there should be validation error shown.
					lineItemBelridorModel = null;
				}

				// A surviving match makes this a catalogue item: coming from non-catalogue
				// rebuilds the properties, announces every affected property and resets quantity,
				// while an existing catalogue item only swaps its model; both paths refetch the
				// price.
				if (lineItemBelridorModel != null)
					{
						if (lineItemProperties == null || lineItemProperties.LineItemPropertiesType == LineItemPropertiesType.NonBelridorModel)
						{
							lineItemProperties = new BelridorModelLineItemProperties(lineItemBelridorModel, this);

							this.RaisePropertyChangeAndMarkDirty("LineItemPropertiesType");
							this.RaisePropertyChangeAndMarkDirty("ModelNumber");
							this.RaisePropertyChangeAndMarkDirty("Description");
							this.RaisePropertyChangeAndMarkDirty("Color");
							this.RaisePropertyChangeAndMarkDirty("ModelInfo");

							// Goes through the public setter, so the value is validated again and
							// a change is raised only if quantity was not already 1.
							Quantity = 1;
						}
						else if (lineItemProperties.LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
						{
							((BelridorModelLineItemProperties)lineItemProperties).BelridorModelInfo = lineItemBelridorModel;
						}
						this.RefreshUnitCostInternal();
					}
					// if model not found, this should be a non belridor Model
					else
					{
						// If previous property type is BelridorModel or when lineItemProperties is null
						if (lineItemProperties == null || lineItemProperties.LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
						{
							// Switching to non-catalogue keeps the typed text as the model number
							// and resets quantity to 1 and cost to 0.
							lineItemProperties = new NonBelridorModelLineItemProperties(modelNumber, this);

							this.RaisePropertyChangeAndMarkDirty("LineItemPropertiesType");
							this.RaisePropertyChangeAndMarkDirty("ModelNumber");
							this.RaisePropertyChangeAndMarkDirty("Description");
							this.RaisePropertyChangeAndMarkDirty("Color");

							Quantity = 1;
							// This passes the IsUnitCostEditable check only because the
							// non-catalogue properties were assigned just above.
							UnitCost = 0;
						}
						else
						{
							// Staying non-catalogue only replaces the text, and no change events
							// are raised here.
							lineItemProperties.ModelNumber = modelNumber;
						}
					}

					break;
				case "BelridorModelInfo":
					oldValue = null;
					var belridorModel = (ModelInfo)propertyValue;
					// A null model returns null and changes nothing.
					if (belridorModel == null)
					{
						break;
					}
					// Always builds fresh catalogue properties, even if the item was already a
					// catalogue item, and then resets quantity to 1.
					lineItemProperties = new BelridorModelLineItemProperties(belridorModel, this);

					this.RaisePropertyChangeAndMarkDirty("LineItemPropertiesType");
					this.RaisePropertyChangeAndMarkDirty("ModelNumber");
					this.RaisePropertyChangeAndMarkDirty("Description");
					this.RaisePropertyChangeAndMarkDirty("Color");

					Quantity = 1;
					this.RefreshUnitCostInternal();

					break;
				case "Description":
					oldValue = lineItemProperties.Description;
					lineItemProperties.Description = (string)propertyValue;
					break;
				case "UnitCost":
					// A catalogue item with a found price throws here, so callers check
					// IsUnitCostEditable before setting.
					if (IsUnitCostEditable)
					{
						oldValue = UnitCost;
						var newUnitCost = (double)propertyValue;
						if (unitCost == newUnitCost)
						{
							break;
						}
						unitCost = newUnitCost;
						this.RaisePropertyChangeAndMarkDirty("UnitCost");
					}
					else
					{
						throw new BelridorException(I18NStringKey.UNAUTHORIZED_ACCESS);
					}
					break;
				case "Color":
					oldValue = lineItemProperties.Color;
					lineItemProperties.Color = (string)propertyValue;
					break;
				case "BelridorColorInfo":
					if (LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
					{
						// The price is refetched after the new color is stored.
						oldValue = ((BelridorModelLineItemProperties)lineItemProperties).BelridorColorInfo;
						((BelridorModelLineItemProperties)lineItemProperties).BelridorColorInfo = (ColorInfo)propertyValue;
						// Only the color of the LineItem changes, so no need to refresh connectors
						this.RefreshUnitCostInternal();
					}
					else
					{
						throw new BelridorException(I18NStringKey.ERROR_COLORINFO_PROPERTYNOTFOUND);
					}
					break;

				default:
					// Any other property name is passed to the base class, which supplies the old
					// value.
					oldValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}
			return oldValue;
		}
		#endregion

		#region Write

		/// <summary>
		/// A deleted item writes only its Id; otherwise template ids are recomputed from the parent
		/// before they are written.
		/// </summary>
		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", this.Id);
			if (IsDeleted)
			{
				return;
			}
			writer.Write("WhereUsedId", this.GetWhereUsedId());
			this.SetTemplateIDBasedOnParent();
			writer.Write("TemplateID", this.TemplateID);
			writer.Write("TemplateUsedID", this.TemplateUsedID);
			writer.Write("TemplateReferenceID", this.TemplateReferenceID);
			writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
			// Parent, type and sort order are written both under plain names and under _Processor
			// names, and BelridorParent must be set for these lines to run.
			writer.Write("ObjectType_Processor", this.ObjectType);
			writer.Write("ParentAreaID_Processor", this.BelridorParent.Id);
			writer.Write("ParentType_Processor", (ushort)this.BelridorParent.ObjectType);
			writer.Write("SortOrder_Processor", this.SortOrder);
			writer.Write("Name", this.Name);
			writer.Write("DatabaseRevision", this.DatabaseRevision);
			writer.Write("SortOrder", this.SortOrder);
			writer.Write("Quantity", this.Quantity);
			writer.Write("LineItemPropertiesType", (byte)this.LineItemPropertiesType);
			// The properties object writes its own type-specific columns between the type code and
			// the parent id.
			lineItemProperties.WriteProperties(writer);
			writer.Write("ParentAreaID", this.BelridorParent.Id);
			writer.WriteDouble("UnitCost", this.UnitCost);
			// Sync records are written only if they exist.
			if (this.cloudSyncableObjectDetails != null)
			{
				this.cloudSyncableObjectDetails.Write();
			}

			if (myProjectItemsToDomainObjectMap != null)
			{
				myProjectItemsToDomainObjectMap.Write();
			}
		}
		#endregion

		#region ReadMethods

		/// <summary>
		/// Walks every row of every result set, loading each into the cache; rows for cached items
		/// or ids queued for deletion are skipped, and a null reader throws.
		/// </summary>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
		{
			if (reader == null)
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.LUTRONEXCEPTION_ARGUMENT_NULL, "reader");
			}
			do
			{
				while (reader.Read())
				{
					CreateNewIfNotInCacheElseReturnCachedVersion(reader);
				}
			} while (reader.NextResult());
		}

		#endregion

		#region Copy/paste

		/// <summary>
		/// Only an Area parent yields a clone, and any other parent returns null; the clone takes
		/// the next free name under that area, is mapped from the source in the clipboard cache,
		/// and then gets its values copied.
		/// </summary>
		protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
		{
			LineItem lineItem = null;
			if (parent is Area)
			{
				Area areaParent = (Area)parent;
				lineItem = areaParent.AddNewLineItem(areaParent.GetNextAvailableNameInList(ObjectType.LineItem, this.Name));
				ClipboardContext.Instance.Cache.Add(this, lineItem);
				this.CopySingleChildPropertyInternal(lineItem);
			}
			return lineItem;
		}

		protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
		{
			LineItem lineItem = (LineItem)target;
			// For catalogue items the model is copied first, which rebuilds the properties and
			// resets quantity, then the color; quantity is copied last so that reset does not win.
			if (this.LineItemPropertiesType == LineItemPropertiesType.BelridorModel)
			{
				lineItem.ModelInfo = this.ModelInfo;
				lineItem.BelridorColorInfo = this.BelridorColorInfo;
			}
			else
			{
				// Model number and color are written straight to the properties, bypassing
				// validation and change events, while description and cost go through the setters.
				lineItem.lineItemProperties.ModelNumber = this.ModelNumber;
				lineItem.lineItemProperties.Color = this.Color;
				lineItem.Description = this.Description;
				lineItem.UnitCost = this.UnitCost;
			}
			lineItem.Quantity = this.Quantity;
		}

		/// <summary>
		/// A clone matches when the model number and quantity agree and, for catalogue items, the
		/// color info is the same instance; non-catalogue items compare color, description and unit
		/// cost instead.
		/// </summary>
		protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
		{
			LineItem lineItemClone = (LineItem)cloneDomainObject;
			if (lineItemClone.ModelNumber != this.ModelNumber ||
				lineItemClone.Quantity != this.Quantity ||
				((LineItemPropertiesType == LineItemPropertiesType.BelridorModel &&
				 !ReferenceEquals(lineItemClone.BelridorColorInfo, BelridorColorInfo)) ||
					(LineItemPropertiesType != LineItemPropertiesType.BelridorModel &&
					 (lineItemClone.lineItemProperties.Color != Color ||
					  lineItemClone.Description != Description ||
					  lineItemClone.UnitCost != UnitCost))))
			{
				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Deletes the stored record and clears the field, so a later GetCloudSyncableObjectDetails
		/// creates a fresh one; repeat calls do nothing.
		/// </summary>
		public void DeleteCloudSyncableObjectDetails()
		{
			if (this.cloudSyncableObjectDetails != null)
			{
				this.cloudSyncableObjectDetails.Delete();
				this.cloudSyncableObjectDetails = null;
			}
		}

		/// <summary>
		/// Creates the record on first request, keyed by this item's Id and object type; it is
		/// persisted on the next WriteProperties.
		/// </summary>
		public CloudSyncableObjectDetails GetCloudSyncableObjectDetails()
		{
			if (this.cloudSyncableObjectDetails == null)
			{
				this.cloudSyncableObjectDetails = new CloudSyncableObjectDetails(this.Id, (ushort)this.ObjectType);
			}
			return this.cloudSyncableObjectDetails;
		}

		/// <summary>
		/// Same pattern as DeleteCloudSyncableObjectDetails, for the online-project map.
		/// </summary>
		public void DeleteMyProjectItemsToDomainObjectMap()
		{
			if (myProjectItemsToDomainObjectMap != null)
			{
				myProjectItemsToDomainObjectMap.Delete();
				myProjectItemsToDomainObjectMap = null;
			}
		}

		/// <summary>
		/// Created lazily like the cloud record and written only from WriteProperties.
		/// </summary>
		public MyProjectItemsToDomainObjectMap GetMyProjectItemsToDomainObjectMap()
		{
			if (myProjectItemsToDomainObjectMap == null)
			{
				myProjectItemsToDomainObjectMap = new MyProjectItemsToDomainObjectMap(this.Id, (ushort)this.ObjectType);
			}
			return myProjectItemsToDomainObjectMap;
		}
	}
}
