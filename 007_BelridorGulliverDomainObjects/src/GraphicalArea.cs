/*
 * Represents a room's shape on a floor plan and keeps it tied to its Area, the sheet it is drawn
 * on, a riser and an optional floor height of its own. Instances come from the cache, an open
 * reader row or a stored-procedure query. Each new instance is cached as soon as it is built from
 * a row, so later fetches return the same object. Floor mode and floor height are pushed to every
 * other shape of the same Area, and a height change redraws the coverage of devices whose coverage
 * depends on height. Deleting the shape either moves the room's contents to the sheet's warehouse
 * area or deletes the Area too, depending on which path is called. Copy and paste go through the
 * shared ClipboardContext cache, which maps each source shape to its clone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.DomainObjects
{

public class GraphicalArea : GraphicalDomainObject<Area, IShapeData>, IAssociationObject<GraphicalArea, Riser>
{
	private ReferenceLazyLoad<uint, ObjectType, Riser> associatedRiser;

	/// <summary>
	/// Registers the business rules once per type, before any instance exists. All but the
	/// floor-height pattern are keyed to DeleteAreaGraphicalObjectCommand as well as to this class.
	/// </summary>
	static GraphicalArea()
	{
		// FloorHeight must be text from 1 to 99 with up to three decimals, or exactly 100 with up
		// to three zero decimals. For example, "7.25" and "100.000" pass, while "0.5" and "100.5"
		// fail.
		StringValidationRules.Create(typeof (GraphicalArea), "FloorHeight", I18NStringKey.InvalidFloorHeight, "^[1-9][0-9]?(\\.\\d{0,3})?$|^100(\\.[0]{0,3})?$");
		CannotModifyTemplateInstanceRule.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.DELETE_TEXT);
		CanAddChildAreaToNonLeafTemplate.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.DELTEXT_ADDSUBTEXT);
		MaxNumberOfQSSliderInArea.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.INVALID_COUNT_QS_SLIDERSENSORS_IN_M_MODEL);
		ZoneNumberRangeChecking.Create(typeof (GraphicalArea), typeof (DeleteAreaGraphicalObjectCommand), I18NStringKey.ZONENUMBER_RANGE);
		AddChildToAreaRule.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.ADDLOADTEXTURE);
		MultipleDMXDevicesCannotControlOneArea.Create(typeof (GraphicalArea), typeof (DeleteAreaGraphicalObjectCommand), I18NStringKey.MULTIPLE_UPC_DMX_DEVICES);
		VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.Instance_ZoneFixture_InDifferent_Rooms);
		OnlySameZoneLoadsCanBeAssignedOnDevice.Create(typeof (GraphicalArea), typeof (DeleteAreaGraphicalObjectCommand), I18NStringKey.ONLY_SAME_DOMAIN_ZONE_LOAD_CAN_BE_ASSIGNED);
		MaxZonesPerLoopRule.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.MAX_ZONE_LIMIT_PLFD_LOOP_REACHED);
		AssignmentCommandParameterHasValidValue<PresetAssignment>.Create(typeof (GraphicalArea), typeof (DeleteAreaGraphicalObjectCommand), I18NStringKey.INVALID_COMMANDPARAMETER);
		CannotAssignIncompatibleSensorsOnSameSensorConnection.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.INCOMPATIBLE_SENSORS_ON_SAME_SENSOR_CONNECTION);
		IsZoneInTheSameAreaAsSliderCSD.Create(typeof (GraphicalArea), typeof (DeleteAreaGraphicalObjectCommand), I18NStringKey.SLIDERCSD_ADD_ZONE_TO_DIFFERENT_AREA);
		SingleRoomLinkRestrictionsRule.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.SWITCH_LEG_LIMIT_REACHED);
		OutputsAndInputsForFCShouldBeInSameArea.Create(typeof (GraphicalArea), typeof (DeleteAreaGraphicalObjectCommand), I18NStringKey.TC9N_FC_INVALID_TO_LINK);
		CannotAssignZonesOfDifferentAreaOnQSG.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.CANNOT_ASSIGN_ZONES_OF_DIFFERENT_AREA_ON_QSG);
		CannotDeleteAreaHavingDimmerLocalZone.Create(typeof (DeleteAreaGraphicalObjectCommand), typeof (GraphicalArea), I18NStringKey.INVALID_AREADELETE_DIM_LOCAL_FIXTURE);
	}

	/// <summary>
	/// Used only when rebuilding from a database row; InitializeFromDatabase fills in the rest.
	/// </summary>
	private GraphicalArea()
		: base(GraphicalItemType.Area)
	{

	}

	/// <summary>
	/// Used for shapes created in the editor, as opposed to shapes loaded from a row.
	/// </summary>
	private GraphicalArea(string name, IShapeData shapeData, ProjectDomainObjectBase belridorParent)
		: base(GraphicalItemType.Area, name, shapeData, belridorParent)
	{
		// Every new shape joins the project's first riser. First() throws if the project has no
		// risers.
		Project.Fetch().ObservableRisers.First().AssignGraphicalArea(this);
	}

	internal static GraphicalArea Create(string name, IShapeData shapeData, ProjectDomainObjectBase belridorParent)
	{
		return new GraphicalArea(name, shapeData, belridorParent);
	}

	internal static GraphicalArea CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
	{
		// The row's GraphicalObjectId becomes the cache key, and the reader is passed on so that a
		// cache miss builds from this row without another query.
		return FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"),reader);
	}

	public static GraphicalArea Fetch(uint id)
	{
		return FetchInternal(id, null);
	}

    /// <summary>
    /// Looks the shape up in three places in turn: the delete set, then the cache, then either the
    /// given reader or a new query.
    /// </summary>
    private static GraphicalArea FetchInternal(uint id, IBelridorDataReader reader)
    {
		//  check if area is deleted, return nil if deleted
		if (DeleteManager.IsContained(ObjectType.GraphicalArea, id))
			return null;

		// A cache hit returns the shared instance and ignores any reader that was passed in.
		GraphicalArea graphicalArea = Cache.GetCache().Get(ObjectType.GraphicalArea, id) as GraphicalArea;
        if (graphicalArea == null)
        {
            if (reader == null)
            {
                // Queries only when no reader was supplied. The using block disposes the provider,
                // and with it the query, once the single row has been read.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                {
                    dbProvider.Add("@InpGraphicalObjectId", (uint?)id);

                    reader = dbProvider.ExecuteReader();
                    // When no row matches, graphicalArea stays null and that null is what is
                    // passed to ValidateAndReturn.
                    if (reader.Read())
                    {
                        graphicalArea = FetchGraphicalDomainObject(reader);

                    }
                }
            }
            else
            {
                graphicalArea = FetchGraphicalDomainObject(reader);
            }
        }
        return ValidateAndReturn(graphicalArea);
	}

	private static GraphicalArea FetchGraphicalDomainObject(IBelridorDataReader reader)
	{
		// Goes through the private parameterless constructor, so no riser assignment happens here;
		// the riser comes from the row instead.
		GraphicalArea graphicalArea = new GraphicalArea();
		graphicalArea.InitializeFromDatabase(reader);
        return graphicalArea;
    }

	public bool HideShape
	{
		// Stored in the drawing data, so it is saved with the shape rather than with the Area.
		get { return DrawingData.HideShape; }
		set
		{
			DrawingData.HideShape = value;
			RaisePropertyChangeAndMarkDirty(PropertyNames.HideShape);
		}
	}

	public bool IsUsingFloorSetting
	{
		// A null floorSetting means the shape follows its sheet's floor height; a non-null one
		// means it has its own.
		get { return floorSetting == null; }
		set
		{
			// The guard matters because sibling shapes push this value back to this one. Without
			// it, the propagation below would recurse without end.
			if (IsUsingFloorSetting != value)
			{
				if (value)
				{
					floorSetting = null;
				}
				else
				{
					// Read before floorSetting is assigned, while the getter still returns the
					// sheet's height. For example, a sheet at 3.5 gives the new setting a height
					// of 3.5.
					double defaultFloorHeight = FloorHeight;

					floorSetting = FloorSetting.CreateDefaultFloorSetting();
					floorSetting.Height = defaultFloorHeight;
				}

				// The sibling mode is set before sibling heights. When switching to an own
				// setting, FloorHeight's setter throws on any shape that still follows its sheet.
				UpdateGraphicalDataForCoverageDrawing();
				SetFloorSettingForOtherAssociatedGraphicalArea();
				if (!value)
					SetAreaHeightForOtherAssociatedGraphicalArea();
			}
		}
	}

	public double FloorHeight
	{
		get
		{
            if (IsUsingFloorSetting)
            {
                // Assumes the parent is a GraphicalSheet; any other parent makes the cast yield
                // null and the property access throw.
                return (BelridorParent as GraphicalSheet).FloorHeight;
            }
            return floorSetting.Height;
		}
		set
		{
			if (IsUsingFloorSetting)
			{
				// A shape that follows its sheet has no height of its own, so IsUsingFloorSetting
				// must be set to false first.
				throw new InvalidOperationException();
			}

			SetProperty(PropertyNames.FloorHeight, value);
		}
	}

	public bool IsInstanceArea
	{
		get
		{
			if (AssociatedDomainObject == null)
				return false;
			else
				return AssociatedDomainObject.IsInstanceArea;
		}
	}

	public int MultiplierCount
	{
		// Without an Area the shape counts as a single, unmultiplied room.
		get { if (AssociatedDomainObject == null) { return 1; } else { return AssociatedDomainObject.MultiplierCount; } }
	}

	public int AssignedInstanceCount
	{
		get { if (AssociatedDomainObject == null) { return 0; } else { return AssociatedDomainObject.AssignedInstanceCount; } }
	}

	public string AssignedTemplateAreaName
	{
		get
		{
			String templateArea = null;
			// Null means either that there is no Area or that the Area has no template reference;
			// the template Area is fetched by that id only when one exists.
			if (this.AssociatedDomainObject == null || !this.AssociatedDomainObject.TemplateReferenceID.HasValue)
				return templateArea;
			else
			{
				Area nArea = Area.Fetch(this.AssociatedDomainObject.TemplateReferenceID.Value);
				templateArea = nArea.Name;
				return templateArea;
			}
		}
	}

	public bool HasAssociatedArea
	{
		get
		{
			// True when the Area is drawn by more than one shape. For example, the same room
			// placed on two sheets gives a count of 2. The Area must not be null here.
			if (this.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
				return true;
			return false;
		}
	}

	public Riser AssociatedRiser
	{
		get { return LazyLoadedAssociatedRiser; }
	}

	/// <summary>
	/// An area outline keeps the points the user drew: it has no default shape of the area to go back to.
	/// </summary>
	public override void ResetGraphicalData()
	{
	}

	public override object SetPropertyInternal(string propertyName, object propertyValue)
	{
		// Pre-validation runs before any branch, so the FloorHeight pattern rule can reject a
		// value before anything changes.
		BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
		object oldValue;

		switch (propertyName)
		{
			case PropertyNames.FloorHeight:

                // Reads floorSetting directly, so this branch needs the shape to have its own
                // floor setting, which the FloorHeight setter checks first.
                oldValue = floorSetting.Height;

				// Only a height that actually changed is written, marked dirty and propagated.
				// When a sibling pushes the same height back here, the chain stops.
				if (floorSetting.Height != (double)propertyValue)
				{
					floorSetting.Height = (double)propertyValue;
					RaisePropertyChangeAndMarkDirty(PropertyNames.FloorHeight);

					UpdateGraphicalDataForCoverageDrawing();
					SetAreaHeightForOtherAssociatedGraphicalArea();
				}

				break;

			default:
				// Every other property is handled by the base class, which also supplies the old
				// value that is returned.
				oldValue = base.SetPropertyInternal(propertyName, propertyValue);
				break;
		}

		return oldValue;
	}

	/// <summary>
	/// Redraws only device shapes whose coverage depends on mounting height. Devices with no shape
	/// on a sheet are skipped.
	/// </summary>
	internal void UpdateGraphicalDataForCoverageDrawing()
	{
		foreach (Sensor sensor in AssociatedDomainObject.GetSensors())
		{
			GraphicalDomainObjectBase sensorGraphicalObject = sensor.GetAssignedGraphicalObject();

			if (sensorGraphicalObject != null && sensor.ModelInfo.HasCoverageInfoAndDependentOnHeight)
			{
				sensorGraphicalObject.UpdateGraphicalData(true);
            }
		}

		foreach (ControlStation controlStation in AssociatedDomainObject.GetControlStations())
		{
			GraphicalDomainObjectBase controlStationGraphicalObject = controlStation.GetAssignedGraphicalObject();

			if (controlStationGraphicalObject != null)
			{
				// A control station has no coverage model of its own, so it is redrawn when any
				// one of its devices has height-dependent coverage.
				bool hasDotMatrix = controlStation.GetControlStationDevices().Any(csd => csd.ModelInfo.HasCoverageInfoAndDependentOnHeight);
				if (hasDotMatrix)
				{
					controlStationGraphicalObject.UpdateGraphicalData(true);
                }
			}
		}

		foreach (EnclosureDevice enclosureDevice in AssociatedDomainObject.GetEnclosureDevices())
		{
			GraphicalDomainObjectBase enclosureDeviceGraphicalObject = enclosureDevice.GetAssignedGraphicalObject();

			if (enclosureDeviceGraphicalObject != null && enclosureDevice.ModelInfo.HasCoverageInfoAndDependentOnHeight)
			{
				enclosureDeviceGraphicalObject.UpdateGraphicalData(true);
            }
		}
	}

	protected override void InitializeFromDatabase(IBelridorDataReader reader)
	{
		// Suppresses change events while fields are filled from the row, so loading does not look
		// like an edit.
		SuppressEvent = true;

		base.InitializeFromDatabase(reader);

		templateID = reader.GetUInt32(NamesForStoredProcedureParameters.InternalFieldName.TemplateID);
		templateUsedID = reader.GetUInt32(NamesForStoredProcedureParameters.InternalFieldName.TemplateUsedID);
		templateReferenceID = reader.GetUInt32(NamesForStoredProcedureParameters.InternalFieldName.TemplateReferenceID);
		templateInstanceNumber = reader.GetUInt32(NamesForStoredProcedureParameters.InternalFieldName.TemplateInstanceNumber);

		// Parent, Area and riser are held as ids and resolved on first use through their Fetch
		// methods.
		SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(NamesForStoredProcedureParameters.InternalFieldName.ParentID),
			GraphicalSheet.Fetch));
		// Loading the Area also subscribes this shape to the Area's property changes, which
		// AssociatedDomainObject_PropertyChanged below relays.
		associatedDomainObject = new ReferenceLazyLoad<uint, ObjectType, Area>((uint?)reader.GetNotNullInt32(NamesForStoredProcedureParameters.InternalFieldName.AssociatedDomainObjectId),
			Area.Fetch, HookAssociatedDomainObjectPropertyChange);

        // The floor setting comes from the same row, so after loading floorSetting decides
        // IsUsingFloorSetting.
        floorSetting = FloorSetting.IntializeFromDatabase(reader);

		isDefaultGraphicalObject = reader.GetBool("IsDefault");

	    this.associatedRiser = new ReferenceLazyLoad<uint, ObjectType, Riser>(
	        reader.GetNotNullUInt32("AssociatedRiserId"), Riser.Fetch);

		// Marks the loaded shape as already saved before the XID is filled in. A shape with no
		// stored XID gets a new one generated.
		MarkOld();
		xid = reader.GetString(NamesForStoredProcedureParameters.InternalFieldName.GraphicalObjectXID);
		if (xid == null)
			generateXID(true);
		// Added to the cache before events resume, so later fetches by this id return this
		// instance.
		Cache.GetCache().Add(this);

		SuppressEvent = false;
	}

	internal override void WriteProperties(IWriter writer)
	{
		base.WriteProperties(writer);
        // A deleted shape writes only what the base class writes.
        if (!IsDeleted)
        {
            // Brings the template ids in line with the parent before they are written.
            SetTemplateIDBasedOnParent();

            // Requires a riser link. AssociatedRiser is null when no riser was ever set, and this
            // line would then throw.
            writer.Write("AssociatedRiserId", this.AssociatedRiser.Id);
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("Xid", Xid);
        }

	}

	/// <summary>
	/// Empties the room before deleting it. Control stations, enclosures, sensors, shade groups and
	/// zones all move to the sheet's warehouse area, then the shape and its Area are deleted.
	/// </summary>
	internal override void DeleteGraphicalObjectAndAssociatedDomainObjectInternal()
	{
		GraphicalSheet defaultSheet = (GraphicalSheet)this.BelridorParent;

		// ToList takes a snapshot because each move changes the collection being walked.
		AssociatedDomainObject.ObservableControlStations.ToList()
			.ForEach(controlStation => defaultSheet.GetWarehouseArea().MoveChildInternal(controlStation, true));

		AssociatedDomainObject.ObservableEnclosures.ToList()
		   .ForEach(enclosure => defaultSheet.GetWarehouseArea().MoveChildInternal(enclosure, true));

		AssociatedDomainObject.ObservableSensors.ToList()
			.ForEach(sensor => defaultSheet.GetWarehouseArea().MoveChildInternal(sensor, true));

		AssociatedDomainObject.ObservableShadeGroups.ToList()
			.ForEach(shadeGroup => defaultSheet.GetWarehouseArea().MoveChildInternal(shadeGroup));

		AssociatedDomainObject.ObservableZones.ToList()
			.ForEach(zone =>
			{
				defaultSheet.GetWarehouseArea().MoveChildInternal(zone, true);
				// After moving, zones that support auto-zoning have their loads regrouped by
				// fixture within the warehouse area.
				if (zone.ObjectType.IsSupportAutoZoning())
				{
					defaultSheet.GetWarehouseArea().ZoneLoadsWithSameFixtureInternal(zone);
				}
			});

		// The Area is kept in a local so it can still be deleted after this shape has been
		// deleted.
		Area associatedArea = AssociatedDomainObject;

		Delete();
		associatedArea.Delete();
	}

	public void DeleteAreaGraphicalObject(IEnumerable<GraphicalDomainObjectBase> childGraphicalItems, bool deleteDomainObjectAsWell = true)
	{
		// Runs the delete as a command. The rules registered in the static constructor are keyed
		// to this command type.
		DeleteAreaGraphicalObjectCommand deleteAreaGraphicalObjectCommand = new DeleteAreaGraphicalObjectCommand(this, childGraphicalItems, deleteDomainObjectAsWell);
		deleteAreaGraphicalObjectCommand.Execute();
	}

	/// <summary>
	/// With deleteDomainObjectAsWell the Area is kept in step with its remaining shapes. Without
	/// it, only this shape and the given child shapes are deleted.
	/// </summary>
	internal void DeleteAreaGraphicalObjectInternal(IEnumerable<GraphicalDomainObjectBase> childGraphicalItems, bool deleteDomainObjectAsWell)
	{
		if (deleteDomainObjectAsWell)
		{
			GraphicalSheet defaultSheet;

			if (childGraphicalItems.Any())
			{
				defaultSheet = DefaultParentFloor;
				MoveGraphicalShapesCommandParameter parameter = new MoveGraphicalShapesCommandParameter();
				// Child shapes are moved into the warehouse area of this shape's floor before the
				// room shape is removed.
				parameter.AddGraphicalObjectsToMove(new GraphicalDomainObjectParameter(defaultSheet.GetWarehouseArea()),
					childGraphicalItems.Select(g => new GraphicalDomainObjectParameter(g)).ToList());
				defaultSheet.MoveGraphicalShapesInternal(parameter);
			}

			Area deletedArea = AssociatedDomainObject;

			// Reuses defaultSheet to hold the Area's own default floor, which may differ from the
			// floor the children were moved to.
			defaultSheet = deletedArea.DefaultParentFloor;

			Delete();

			// When the default shape goes and others remain, a remaining shape on the same floor
			// becomes the default, if there is one.
			if (IsDefaultGraphicalObject && deletedArea.AssignedGraphicalObjectReadOnlyCollection.Count > 0)
			{
				GraphicalDomainObjectBase genericGraphicalArea = deletedArea.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault(x => x.DefaultParentFloor == DefaultParentFloor);
				if (genericGraphicalArea != null)
				{
					genericGraphicalArea.IsDefaultGraphicalObject = true;
				}
			}

			// No shape is left, so the Area goes too. Links with no owner node are first handed to
			// the warehouse area, where one exists.
			if (deletedArea.AssignedGraphicalObjectReadOnlyCollection.Count == 0)
			{
				if(DefaultParentFloor.IsWareHouseAreaExist)
				{
					foreach (Link link in deletedArea.GetAssignedLinks().Where(ln => ln.GetOwnerLinkNode() == null).ToList())
					{
						DefaultParentFloor.GetWarehouseArea().AssignLink(link);
					}
				}

				deletedArea.Delete();
			}
			else if (!deletedArea.AssignedGraphicalObjectReadOnlyCollection.Any(graphicalArea => graphicalArea.DefaultParentFloor == defaultSheet))
			{
				// Every remaining shape is on other floors, so the Area moves to the Area of the
				// first remaining shape's floor.
				Area sheet = deletedArea.AssignedGraphicalObjectReadOnlyCollection.First().DefaultParentFloor.AssociatedDomainObject;
				this.MoveAreaToSheet(sheet, deletedArea);
			}

			// Tells each RFI linked to a surviving Area that its assigned areas changed.
			if (!deletedArea.IsDeleted && deletedArea.GetAssociatedRFIs().Count > 0)
				deletedArea.GetAssociatedRFIs().ForEach(rfi => rfi.RaisePropertyChange(PropertyNames.AssignedAreas));
		}
		else
		{
			if (childGraphicalItems.Any())
			{
				foreach (GraphicalDomainObjectBase childGrahicalItem in childGraphicalItems)
				{
					childGrahicalItem.Delete();
				}
			}

			Delete();
		}
	}

	/// <summary>
	/// Moves the area to the given sheet, renaming it first if its name collides with an area already there.
	/// </summary>
	/// <param name="sheet"> sourcesheet of deleted areas superarea</param>
	/// <param name="targetArea"> Deleted area of previous sheet duplicates of which needs to be resolved</param>
	private void MoveAreaToSheet(Area sheet, Area targetArea)
	{
		// Captured but never read again; the rename uses targetArea.Name directly.
		string targetAreaName = targetArea.Name;
		try
		{
			sheet.MoveArea(targetArea);
		}
		catch (PreValidationException ex)
		{
			// Only a duplicate-name rejection is handled; any other rule failure is rethrown with
			// its original stack trace.
			if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DuplicateNameFound)
			{
				var uniqueName = UniqueNameUtility.GetUniqueName(targetArea,
					sheet.GetAreas(), sheet.GetAreas(), targetArea.Name, 0);

				// Two naming steps: a unique name against the sheet's areas, then the sheet's next
				// free name for that candidate.
				uniqueName = sheet.GetNextAvailableNameInList(ObjectType.Area, uniqueName);
				try
				{
					// Validations are suspended only for the rename, and the finally block turns
					// them back on even if the assignment throws.
					BusinessRuleManager.GetInstance().SuspendValidations = true;
					targetArea.Name = uniqueName;
				}
				finally
				{
					BusinessRuleManager.GetInstance().SuspendValidations = false;
				}

				// The second move is outside the try block, so a failure here reaches the caller.
				sheet.MoveArea(targetArea);
			}
			else
			{
				throw;
			}
		}
	}

	protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
	{
		// Copy path. The Area must already have been cloned and recorded in the clipboard cache,
		// which maps each source to its clone.
		ProjectDomainObjectBase associatedArea = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject];
		GraphicalDomainObjectBase graphicalArea = (parent as GraphicalSheet).AddNewGraphicalObject(GraphicalItemType.Area, this.Name, associatedArea, DrawingData.Clone());
		// The clone's mode is switched before its height is set, because the FloorHeight setter
		// throws on a shape that follows its sheet.
		if (!IsUsingFloorSetting)
		{
			(graphicalArea as GraphicalArea).IsUsingFloorSetting = false;
			(graphicalArea as GraphicalArea).FloorHeight = floorSetting.Height;
		}
		// Records this shape's clone so CloneAssociations can find it.
		ClipboardContext.Instance.Cache.Add(this, graphicalArea);

		this.CloneAssociations();
		return graphicalArea;
	}

	/// <summary>
	/// Paste path that always creates a new Area on the target sheet, named with the sheet's next
	/// free name based on the source Area's name.
	/// </summary>
	protected override DomainObjectBase CloneInternal(DomainObjectBase parent, IShapeData drawingData, DomainObjectBase associatedDoParent)
	{
		Area sheet = ((GraphicalSheet)parent).AssociatedDomainObject;
		GraphicalSheet graphicalSheet = parent as GraphicalSheet;
		if (graphicalSheet != null)
		{
			Area area = sheet.AddNewArea(sheet.GetNextAvailableNameInList(ObjectType.Area, AssociatedDomainObject.Name));

			GraphicalArea graphicalArea = graphicalSheet.AddNewChildInternal(GraphicalItemType.Area, area, drawingData) as GraphicalArea;
			// Registers the CreateNewArea option as not selected in the clipboard options before
			// the source Area is pasted into the new one.
			PasteSpecialAreaOption pasteSpecialAreaOption = new PasteSpecialAreaOption(PasteSpecialAreaOptionType.CreateNewArea);
			pasteSpecialAreaOption.IsOptionSelected = false;
			ClipboardContext.Instance.Options.Add(PasteSpecialAreaOptionType.CreateNewArea, pasteSpecialAreaOption);
			AssociatedDomainObject.PasteIn(area, true);
			if (!IsUsingFloorSetting)
			{
				graphicalArea.IsUsingFloorSetting = false;
				graphicalArea.FloorHeight = floorSetting.Height;
			}
			ClipboardContext.Instance.Cache.Add(this, graphicalArea);
			return graphicalArea;
		}
		return null;
	}

	/// <summary>
	/// Gives the clone the same riser as this shape, unless the riser already lists the clone.
	/// </summary>
	internal override void CloneAssociations()
	{
		//Multicontextual Item clipboard behavior is handled in this function to resolve assciations between all graphical shapes formed for an object
		if (ClipboardContext.Instance.Cache.ContainsKey(this))
		{
			GraphicalArea graphicalArea = ClipboardContext.Instance.Cache[this] as GraphicalArea;

			// Add risers currently on graphicalArea to already cloned risers for that risers graphical object so that riser is accessible with at least one graphical area on iiwindow
			if (!AssociatedRiser.ObservableAssignedGraphicalAreas.Contains(graphicalArea))
				AssociatedRiser.AssignGraphicalArea(graphicalArea);
		}
	}

	/// <summary>
	/// Two shapes match when their Areas are clones of each other and their drawing points are
	/// equal. The target must be a GraphicalArea.
	/// </summary>
	protected override bool IsCloneOfInternal(DomainObjectBase target)
	{
		GraphicalArea area = target as GraphicalArea;

		if (!AssociatedDomainObject.IsCloneOf(area.AssociatedDomainObject) || !(DrawingData as PointData).ArePointsEqual(area.DrawingData))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Keeps all shapes of one Area on one riser and sharing one floor height.
	/// </summary>
	protected override void SetAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject)
	{
		ProjectDomainObjectBase oldArea = AssociatedDomainObject;

		if (newAssociatedDomainObject != null)
		{
			// Before switching, if the new Area already has another shape on a different riser,
			// this shape joins that shape's riser.
			GraphicalArea graphicalArea =
				newAssociatedDomainObject.AssignedGraphicalObjects.FirstOrDefault(area => area != this) as GraphicalArea;

			if (graphicalArea != null && graphicalArea.AssociatedRiser != this.AssociatedRiser)
				graphicalArea.AssociatedRiser.AssignGraphicalArea(this);
		}

		base.SetAssociatedDomainObject(newAssociatedDomainObject);

		if (AssociatedDomainObject != null)
		{
			// After switching, a sibling shape with its own floor height passes that height to
			// this shape. A sibling that follows its sheet leaves floorSetting untouched.
			GraphicalArea graphicalArea = AssociatedDomainObject.AssignedGraphicalObjects.FirstOrDefault(area => area != this) as GraphicalArea;
			if (graphicalArea != null)
			{
				if (!graphicalArea.IsUsingFloorSetting)
				{
					floorSetting = FloorSetting.CreateDefaultFloorSetting();
					floorSetting.Height = graphicalArea.FloorHeight;
				}
			}
		}
	}

	protected override void AssociatedDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// These Area changes also raise Name and MultiplierCount, so bindings on those properties
		// refresh.
		if ((e.PropertyName == PropertyNames.MultiplierCount)
			|| (e.PropertyName == PropertyNames.AssignedInstanceCount)
			|| (e.PropertyName == PropertyNames.TemplateUsedID))
		{
			OnPropertyChanged(PropertyNames.Name);
			OnPropertyChanged(PropertyNames.MultiplierCount);

		}
		else if (e.PropertyName == PropertyNames.IsInstanceArea)
		{
			OnPropertyChanged(PropertyNames.IsInstanceArea);
        }
        else if (e.PropertyName == PropertyNames.IsAreaTemplateValid)
        {
            OnPropertyChanged(PropertyNames.IsAreaTemplateValid);
        }
		else if (e.PropertyName == PropertyNames.AssociatedAreaTemplate)
		{
		    OnPropertyChanged(PropertyNames.AssociatedAreaTemplate);
		    
		}
		else if (e.PropertyName == PropertyNames.ObservableAssignedRFIAreaAssociations)
		{
			OnPropertyChanged(PropertyNames.ObservableAssignedRFIAreaAssociations);

		}
		else if (e.PropertyName == PropertyNames.ObservableDomainObjectAssociations)
		{
			OnPropertyChanged(PropertyNames.ObservableDomainObjectAssociations);

		}
		else
		{
			base.AssociatedDomainObject_PropertyChanged(sender, e);
		}
	}

	protected override void DeleteInternal()
	{
		// The floor is taken before the base delete runs.
		GraphicalSheet floor = this.DefaultParentFloor;
		base.DeleteInternal();

		// Once no floor-plan background remains on the floor, it falls back to the default
		// background.
		if ((floor.SelectedBackground == BackgroundType.Floorplan) && (!floor.isFloorPlanBackgroundAvailable()))
		{
			DefaultParentFloor.SelectedBackground = BackgroundType.Default;
		}
	}

	/// <summary>
	/// Returns an empty list when there is no Area, and otherwise a single-item list with the
	/// Area's template.
	/// </summary>
	public override IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
	{
		var list = new List<ProjectDomainObjectBase>();
		if (AssociatedDomainObject != null)
			list.Add(AssociatedDomainObject.AssociatedAreaTemplate);
		return list;
	}

	private void SetFloorSettingForOtherAssociatedGraphicalArea()
	{
		if (AssociatedDomainObject != null)
		{
			// Every other shape of the same Area gets this shape's mode. Their own setters then
			// push it back here, which the guard in IsUsingFloorSetting stops.
			foreach (GraphicalDomainObjectBase graphicalArea in AssociatedDomainObject.AssignedGraphicalObjects.Where(area => area != this))
			{
				((GraphicalArea)graphicalArea).IsUsingFloorSetting = IsUsingFloorSetting;
			}
		}
	}

	private void SetAreaHeightForOtherAssociatedGraphicalArea()
	{
		if (AssociatedDomainObject != null)
		{
			foreach (GraphicalDomainObjectBase graphicalArea in AssociatedDomainObject.AssignedGraphicalObjects.Where(area => area != this))
			{
				((GraphicalArea)graphicalArea).FloorHeight = FloorHeight;
			}
		}
	}

	//Device shapes inside current graphical area
	public List<ProjectDomainObjectBase> GetDevices(bool includeAutoAddedDevices)
	{
		var deviceAssociatedDomainObjects = new List<ProjectDomainObjectBase>();

		// Walks every shape of the Area and keeps device shapes that pass the auto-added filter
		// and lie geometrically inside this outline. For example, with includeAutoAddedDevices
		// false, auto-added devices are left out.
		foreach (GraphicalDomainObjectBase graphicalDomainObject in AssociatedDomainObject.GetAllGraphicalObjectsInArea())
		{
			if (graphicalDomainObject.GraphicalItemType.IsDevice()
				&& (!graphicalDomainObject.IsAutoAdded
				|| includeAutoAddedDevices)
                && IsGraphicalObjectInArea(graphicalDomainObject))
            {
				deviceAssociatedDomainObjects.Add(((IGraphicalDomainObject)graphicalDomainObject).GetAssociatedDomainObject());
			}
		}
		return deviceAssociatedDomainObjects;
	}

	//Shapes of SmartLamp in current graphical area
	public List<SmartLamp> GetSmartLamps()
	{
		var smartLamps = new List<SmartLamp>();

		foreach (GraphicalDomainObjectBase graphicalDomainObject in AssociatedDomainObject.GetAllGraphicalObjectsInArea())
		{
			// Unlike GetDevices, there is no auto-added filter here.
			if (graphicalDomainObject.GraphicalItemType == GraphicalItemType.SmartLamp && IsGraphicalObjectInArea(graphicalDomainObject))
			{
				smartLamps.Add(((GraphicalSmartLamp)graphicalDomainObject).AssociatedDomainObject);
			}
		}
		return smartLamps;
	}

	/// <summary>
	/// A shape counts only when it is on the same floor and is a single-point shape whose point
	/// lies inside this shape's outline.
	/// </summary>
	private bool IsGraphicalObjectInArea(GraphicalDomainObjectBase graphicalDomainObject)
	{
		var areaDrawingInfo = GetDrawingData() as ShapeData;
		var deviceDrawingInfo = graphicalDomainObject.GetDrawingData() as SinglePointData;
		return DefaultParentFloor == graphicalDomainObject.DefaultParentFloor
		&& deviceDrawingInfo != null
		&& areaDrawingInfo.IsPointWithinShape(deviceDrawingInfo.Point);
	}

	private Riser LazyLoadedAssociatedRiser
	{
		get
		{
			if (associatedRiser != null)
			{
				return associatedRiser.Value;
			}
			return null;
		}
		set
		{
			// A wrapper built from the reader is reused; otherwise one is created around the riser
			// object.
			if (associatedRiser != null)
			{
				associatedRiser.Value = value;
			}
			else
			{
				associatedRiser = new ReferenceLazyLoad<uint, ObjectType, Riser>(value);
			}
		}
	}

	private void LoadAssociatedRiser(Riser newRiser)
	{
		LazyLoadedAssociatedRiser = newRiser;
	}

	private Riser GetAssociatedRiser()
	{
		return LazyLoadedAssociatedRiser;
	}

	private void SetAssociatedRiser(Riser newassociatedRiser)
	{

		// Only a real change is stored and marked dirty.
		if (AssociatedRiser != newassociatedRiser)
		{
			LazyLoadedAssociatedRiser = newassociatedRiser;
			RaisePropertyChangeAndMarkDirty(PropertyNames.AssociatedRiser);
		}
	}

	public void SetAssociationCallback(AssociationCallbackMethods<GraphicalArea, Riser> callbackMethods)
	{
		// The unassign delegate is bound to the riser held at the time of this call. Without a
		// riser, the callback object's null delegate is used.
		callbackMethods.SetCallbackMethods(GetAssociatedRiser, SetAssociatedRiser, LazyLoadedAssociatedRiser != null ? (AssociationBase<GraphicalArea, Riser>.UnassignObjectMethod)LazyLoadedAssociatedRiser.UnassignGraphicalArea : callbackMethods.NullUnassignDelegate,
			LoadAssociatedRiser);
	}
}
}
