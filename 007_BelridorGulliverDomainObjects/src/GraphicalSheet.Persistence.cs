/*
 * Keeps a floor sheet's own state (size, two view matrices, three legend settings, cross-floor
 * connection level, floor height, background, hidden flag and activation state) and moves it
 * between memory, the database and the clipboard. SetPropertyInternal pre-validates each change,
 * assigns only real changes and marks the sheet dirty. A floor height change also redraws
 * height-dependent coverage on areas and warehouse devices. InitializeFromDatabase reads every
 * column with events suppressed, marks the sheet old and caches it; WriteProperties writes the
 * same columns back unless the sheet is deleted. CloneInternal builds and fills a new sheet during
 * a clipboard paste and records the pair, so CloneAssociations can later copy the warehouse,
 * background and hidden flag onto it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.Preferences;

using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// GraphicalSheet is the base class for the canvas to draw the floor and areas.
	/// </summary>
	public partial class GraphicalSheet : GraphicalDomainObject<Area, IImageData>, IObjectActivationState
	{
		#region APIs

		/// <summary>
		/// This method helps to set the property of the domain object
		/// </summary>
		/// <param name="propertyName">Name of the property which requires to be initialized</param>
		/// <param name="propertyValue">Value of the property</param>
		/// <returns>se value</returns>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			// Business rules are checked before any branch runs, so a value the rules reject never
			// reaches a field or raises a change event.
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
			object oldValue = null;
			switch (propertyName)
			{
				// The base class stores the drawing data. SetSize then runs so the sheet size
				// follows the new drawing. This case returns the base's old value at once instead
				// of going through the shared return at the end.
				case "DrawingData":
					oldValue = base.SetPropertyInternal(propertyName, propertyValue);
					SetSize();
					return oldValue;
				case "Size":
					// Each simple case records the old value, compares it with Equals, and assigns
					// and raises a change only when the value differs. Setting the same size twice
					// therefore marks nothing dirty.
					oldValue = this.size;
					if (!this.size.Equals(propertyValue))
					{
						// The cast throws if a value of another type is passed for this property.
						this.size = (Size)propertyValue;
						RaisePropertyChangeAndMarkDirty("Size");
					}
					break;
				case "TransformMatrix":
					oldValue = this.transformMatrix;
					if (!this.transformMatrix.Equals(propertyValue))
					{
						this.transformMatrix = (Matrix)propertyValue;
						RaisePropertyChangeAndMarkDirty("TransformMatrix");
					}
					break;
				case "CanvasTransformMatrix":
					oldValue = this.canvasTransformMatrix;
					if (!this.canvasTransformMatrix.Equals(propertyValue))
					{
						this.canvasTransformMatrix = (Matrix)propertyValue;
						RaisePropertyChangeAndMarkDirty("CanvasTransformMatrix");
					}
					break;
				// The legend's position and layout values live inside systemLayoutLegendSetting.
				// The boolean returned by ChangePropertyValue decides whether the sheet raises its
				// own change and becomes dirty.
				case "SystemLayoutLegendLeft":
					oldValue = this.SystemLayoutLegendLeft;
					if (systemLayoutLegendSetting.ChangePropertyValue("LegendLeft", propertyValue))
						RaisePropertyChangeAndMarkDirty("SystemLayoutLegendLeft");
					break;
				case "SystemLayoutLegendTop":
					oldValue = this.SystemLayoutLegendTop;
					if (systemLayoutLegendSetting.ChangePropertyValue("LegendTop", propertyValue))
						RaisePropertyChangeAndMarkDirty("SystemLayoutLegendTop");
					break;
				case "SystemLayoutLegendHeight":
					oldValue = this.SystemLayoutLegendHeight;
					if (systemLayoutLegendSetting.ChangePropertyValue("LegendHeight", propertyValue))
						RaisePropertyChangeAndMarkDirty("SystemLayoutLegendHeight");
					break;
				case "SystemLayoutLegendColumnWidth":
					oldValue = this.SystemLayoutLegendColumnWidth;
					if (systemLayoutLegendSetting.ChangePropertyValue("LegendColumnWidth", propertyValue))
						RaisePropertyChangeAndMarkDirty("SystemLayoutLegendColumnWidth");
					break;
				case "SystemLayoutLegendColumnCount":
					oldValue = this.SystemLayoutLegendColumnCount;
					if (systemLayoutLegendSetting.ChangePropertyValue("LegendColumnCount", propertyValue))
						RaisePropertyChangeAndMarkDirty("SystemLayoutLegendColumnCount");
					break;

				// Same pattern as the system layout legend, but against
				// areaTemplatesLegendSetting. The inner property names are identical, so one
				// setting type serves all three legends.
				case "AreaTemplatesLegendLeft":
					oldValue = this.AreaTemplatesLegendLeft;
					if (areaTemplatesLegendSetting.ChangePropertyValue("LegendLeft", propertyValue))
						RaisePropertyChangeAndMarkDirty("AreaTemplatesLegendLeft");
					break;
				case "AreaTemplatesLegendTop":
					oldValue = this.AreaTemplatesLegendTop;
					if (areaTemplatesLegendSetting.ChangePropertyValue("LegendTop", propertyValue))
						RaisePropertyChangeAndMarkDirty("AreaTemplatesLegendTop");
					break;
				case "AreaTemplatesLegendHeight":
					oldValue = this.AreaTemplatesLegendHeight;
					if (areaTemplatesLegendSetting.ChangePropertyValue("LegendHeight", propertyValue))
						RaisePropertyChangeAndMarkDirty("AreaTemplatesLegendHeight");
					break;
				case "AreaTemplatesLegendColumnWidth":
					oldValue = this.AreaTemplatesLegendColumnWidth;
					if (areaTemplatesLegendSetting.ChangePropertyValue("LegendColumnWidth", propertyValue))
						RaisePropertyChangeAndMarkDirty("AreaTemplatesLegendColumnWidth");
					break;
				case "AreaTemplatesLegendColumnCount":
					oldValue = this.AreaTemplatesLegendColumnCount;
					if (areaTemplatesLegendSetting.ChangePropertyValue("LegendColumnCount", propertyValue))
						RaisePropertyChangeAndMarkDirty("AreaTemplatesLegendColumnCount");
					break;

				// Same pattern again, against shadeDriveLayoutLegendSetting.
				case "ShadeDriveLayoutLegendLeft":
					oldValue = this.ShadeDriveLayoutLegendLeft;
					if (shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendLeft", propertyValue))
						RaisePropertyChangeAndMarkDirty("ShadeDriveLayoutLegendLeft");
					break;
				case "ShadeDriveLayoutLegendTop":
					oldValue = this.ShadeDriveLayoutLegendTop;
					if (shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendTop", propertyValue))
						RaisePropertyChangeAndMarkDirty("ShadeDriveLayoutLegendTop");
					break;
				case "ShadeDriveLayoutLegendHeight":
					oldValue = this.ShadeDriveLayoutLegendHeight;
					if (shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendHeight", propertyValue))
						RaisePropertyChangeAndMarkDirty("ShadeDriveLayoutLegendHeight");
					break;
				case "ShadeDriveLayoutLegendColumnWidth":
					oldValue = this.ShadeDriveLayoutLegendColumnWidth;
					if (shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendColumnWidth", propertyValue))
						RaisePropertyChangeAndMarkDirty("ShadeDriveLayoutLegendColumnWidth");
					break;
				case "ShadeDriveLayoutLegendColumnCount":
					oldValue = this.ShadeDriveLayoutLegendColumnCount;
					if (shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendColumnCount", propertyValue))
						RaisePropertyChangeAndMarkDirty("ShadeDriveLayoutLegendColumnCount");
					break;

				case "CrossFloorConnectionRequire":
					oldValue = this.crossFloorConnectionRequire;
					// The cast happens before the comparison, so a value of the wrong type throws
					// even when nothing would change.
					CrossFloorConnectionRequireType newValue = (CrossFloorConnectionRequireType)propertyValue;
					if (this.crossFloorConnectionRequire == newValue)
						break;
					else
					{
						this.crossFloorConnectionRequire = newValue;
						RaisePropertyChangeAndMarkDirty("CrossFloorConnectionRequire");
					}
                    break;
				// The floor height is held by floorSetting rather than by a field of the sheet.
				case "FloorHeight":
					oldValue = floorSetting.Height;
					if (!oldValue.Equals(propertyValue))
					{
						floorSetting.Height = (double)propertyValue;
						RaisePropertyChangeAndMarkDirty("FloorHeight");
                        // Runs only after the new height is assigned, so the redrawn coverage
                        // shapes read the new value.
                        UpdateGraphicalDataForCoverageDrawing();

                    }
					break;
				case "SelectedBackground":
					oldValue = selectedBackground;
					if (!oldValue.ToString().Equals(propertyValue.ToString()))
					{
						// The value is converted through its string form and Enum.Parse, so either
						// a BackgroundType or its name as a string is accepted. An unknown name
						// throws.
						selectedBackground = (BackgroundType)Enum.Parse(typeof(BackgroundType), propertyValue.ToString());
						RaisePropertyChangeAndMarkDirty("SelectedBackground");
					}
					break;
				case "IsFloorHidden":
					oldValue = isFloorHidden;
					if (!oldValue.Equals(propertyValue))
					{
						isFloorHidden = (bool)propertyValue;
						RaisePropertyChangeAndMarkDirty("IsFloorHidden");
					}
					break;
				case ObjectActivationStatePropertyName:
					oldValue = ObjectActivationState;
					// Activation state follows the same rule: the new state is cast first, and the
					// field and dirty flag change only when it differs from the current state.
					ObjectActivationState newState = (ObjectActivationState)propertyValue;
					if (ObjectActivationState == newState)
						break;
					else
					{
						this.objectActivationState = newState;
						RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
					}
				break;
				default:
					// Any other name goes to the base class, which returns its own old value.
					oldValue = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}

			// Every case that breaks ends here and returns the value held before the call.
			return oldValue;
		}

        /// <summary>
        /// Coverage drawing is dependent on height defined by floorsetting. This method will update 
        /// graphical data for all area under floor which uses floor settings
        /// </summary>
        private void UpdateGraphicalDataForCoverageDrawing()
        {
            //Update graphical data for all area under floor which uses floor
            GetGraphicalDomainObjects().OfType<GraphicalArea>()
                                        .Where(area => area.IsUsingFloorSetting)
                                        .ToList()
                                        .ForEach(area =>
                                        {
                                            // Only areas drawn on this sheet that use the floor
                                            // setting are refreshed. ToList takes the set of areas
                                            // before any refresh runs.
                                            area.UpdateGraphicalDataForCoverageDrawing();
                                        });

            /* in case of warehousefloor, graphical area doesnt exist so hardware under warehouseare will not be 
             * notified for property change (height but not included), so update graphical data for this sensors,controlstations*/
            if (IsWareHouseAreaExist)
            {
                // Warehouse devices have no graphical area on this sheet, so they are reached
                // directly through the warehouse area.
                foreach (Sensor sensor in GetWarehouseArea().GetSensors())
                {
                    // Only sensor models whose coverage depends on height are redrawn; the others
                    // keep their current graphics.
                    if (sensor.ModelInfo.HasCoverageInfoAndDependentOnHeight)
                    {
                        sensor.GetAssignedGraphicalObject().UpdateGraphicalData(true);
                    }
                }

                foreach (ControlStation controlStation in GetWarehouseArea().GetControlStations())
                {
                    // A control station is redrawn when any one of its devices has
                    // height-dependent coverage.
                    if (controlStation.GetControlStationDevices().Any(csd => csd.ModelInfo.HasCoverageInfoAndDependentOnHeight))
                    {
                        controlStation.GetAssignedGraphicalObject().UpdateGraphicalData(true);
                    }
                }
                /* Enclcosure will be present in warehouse only, hence ok if done only in warehouse area */
                foreach (EnclosureDevice enclosureDevice in GetWarehouseArea().GetEnclosureDevices())
                {
                    // Enclosure devices are checked model by model, as sensors are.
                    if (enclosureDevice.ModelInfo.HasCoverageInfoAndDependentOnHeight)
                    {
                        enclosureDevice.GetAssignedGraphicalObject().UpdateGraphicalData(true);
                    }
                }
            }

        }


		/// <summary>
		/// This method helps to initialize the property from the database
		/// </summary>
		/// <param name="reader">IBelridorDataModel</param>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Events are suppressed while the fields are filled, and are turned back on only after
			// MarkOld and caching.
			this.SuppressEvent = true;
			base.InitializeFromDatabase(reader);

			// The parent and the related objects are lazy references that hold the stored IDs and
			// are fetched on first use through the given fetch methods.
			SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>((uint)reader.GetUInt32("ParentID"),
                                                                                new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(Project.Fetch)));
            // HookAssociatedDomainObjectPropertyChange is passed as the loaded handler, so it is
            // called once the area is actually fetched.
            associatedDomainObject = new ReferenceLazyLoad<uint, ObjectType, Area>((uint)reader.GetNotNullUInt32("AssociatedDomainObjectID"),
                                                                                   new ReferenceLazyLoad<uint, ObjectType, Area>.TypeFetchMethod(Area.Fetch),
                                                                                   new ValueLoadedEventHandler(HookAssociatedDomainObjectPropertyChange));

			drawingData = new ReferenceLazyLoad<uint, ObjectType, FloorPlanImage>((uint)reader.GetNotNullUInt32("DrawingData"),
				new ReferenceLazyLoad<uint, ObjectType, FloorPlanImage>.TypeFetchMethod(FloorPlanImage.Fetch));

			// Width and height are stored as integers and turned into doubles by GetDouble with
			// argument 3. WriteProperties uses GetInteger with the same argument, so reads and
			// writes use matching conversions.
			this.size = new Size(
				DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("Width"), 3),
				DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("Height"), 3));
			// Matrices are parsed from text. WriteProperties formats them with the invariant
			// culture, so the stored text parses the same way whatever the user's locale.
			transformMatrix = Matrix.Parse(reader.GetNotNullString("TransformMatrix"));
			canvasTransformMatrix = Matrix.Parse(reader.GetNotNullString("CanvasTransformMatrix"));

			// Each legend gets its report type before its values. The three legends read separate
			// column groups, and the system layout legend uses the unprefixed Legend columns.
			systemLayoutLegendSetting.ChangePropertyValue("SettingType", LegendSettingType.LoopLayoutReport);
			systemLayoutLegendSetting.ChangePropertyValue("LegendLeft", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("LegendLeft"), 3));
			systemLayoutLegendSetting.ChangePropertyValue("LegendTop", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("LegendTop"), 3));
			systemLayoutLegendSetting.ChangePropertyValue("LegendHeight", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("LegendHeight"), 3));
			systemLayoutLegendSetting.ChangePropertyValue("LegendColumnWidth", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("LegendColumnWidth"), 3));
			systemLayoutLegendSetting.ChangePropertyValue("LegendColumnCount", reader.GetNotNullInt32("LegendColumnCount"));

			// Read as a 16-bit value, which matches the ushort cast in WriteProperties.
			this.crossFloorConnectionRequire = (CrossFloorConnectionRequireType)reader.GetNotNullUInt16("CrossFloorConnectionRequire");
			// Floor setting values, including the height, come from the same row through
			// FloorSetting's own reader.
			floorSetting = FloorSetting.IntializeFromDatabase(reader);
			// Background and activation state are stored as bytes, matching the byte casts used
			// when writing.
			this.selectedBackground = (BackgroundType)reader.GetByte("SelectedBackground");
			this.isFloorHidden = reader.GetBool("IsFloorHidden");

			areaTemplatesLegendSetting.ChangePropertyValue("SettingType", LegendSettingType.GraphicalAreaTemplateReport);
			areaTemplatesLegendSetting.ChangePropertyValue("LegendLeft", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("AreaTemplatesLegendLeft"), 3));
			areaTemplatesLegendSetting.ChangePropertyValue("LegendTop", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("AreaTemplatesLegendTop"), 3));
			areaTemplatesLegendSetting.ChangePropertyValue("LegendHeight", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("AreaTemplatesLegendHeight"), 3));
			areaTemplatesLegendSetting.ChangePropertyValue("LegendColumnWidth", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("AreaTemplatesLegendColumnWidth"), 3));
			areaTemplatesLegendSetting.ChangePropertyValue("LegendColumnCount", reader.GetNotNullInt32("AreaTemplatesLegendColumnCount"));

			shadeDriveLayoutLegendSetting.ChangePropertyValue("SettingType", LegendSettingType.ShadeDriveLayoutReport);
			shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendLeft", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("ShadeDriveLayoutLegendLeft"), 3));
			shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendTop", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("ShadeDriveLayoutLegendTop"), 3));
			shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendHeight", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("ShadeDriveLayoutLegendHeight"), 3));
			shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendColumnWidth", DomainUtilityFunctions.GetDouble(reader.GetNotNullInt32("ShadeDriveLayoutLegendColumnWidth"), 3));
			shadeDriveLayoutLegendSetting.ChangePropertyValue("LegendColumnCount", reader.GetNotNullInt32("ShadeDriveLayoutLegendColumnCount"));

            objectActivationState=  (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);
            
            // MarkOld runs after every field is set, so the sheet read from the database starts
            // out counted as saved rather than new.
            MarkOld();

			xid = reader.GetString("xid");
			// A row without an xid gets a freshly generated one here, after MarkOld.
			if (xid == null) generateXID(true);

			// The sheet goes into the cache only once it is fully read.
			Cache.GetCache().Add(this);
            SuppressEvent = false;
            // Runs last, with events back on, because it changes CrossFloorConnectionRequire
            // through the normal property path.
            AddReferenceNoteForCrossFloorConnections();
		}

        /// <summary>
        /// Cross Floor Connection has four in ctrl options. <see cref="AddReferenceNoteForCrossFloorConnections()"/> will
        /// be retained as legacy. Hence during read if not set to "All" then set it.            
        /// </summary>
        private void AddReferenceNoteForCrossFloorConnections()
        {
            // Finds the highest CrossFloorConnectionRequireType value other than All. A stored
            // level below that maximum makes every child graphical object update its reference
            // note, and the level is then set to All. A level at or above that maximum is left as
            // it is.
            if ((ushort)Enum.GetValues(typeof(CrossFloorConnectionRequireType)).Cast<CrossFloorConnectionRequireType>().
                Except(new CrossFloorConnectionRequireType[] { CrossFloorConnectionRequireType.All }).Max() > (ushort)this.CrossFloorConnectionRequire)
            {
                foreach (GraphicalDomainObjectBase childGraphicalObject in this.GetGraphicalDomainObjects())
                {
                    childGraphicalObject.AddOrRemoveReferenceNote();
                }

                // The children are updated first; the level changes only after every note has been
                // handled.
                this.CrossFloorConnectionRequire = CrossFloorConnectionRequireType.All;
            }
        }

		/// <summary>
		/// This method helps to write the property into the database
		/// </summary>
		/// <param name="writer">IWriter</param>
		internal override void WriteProperties(IWriter writer)
		{
			// Base columns are always written. This sheet's own columns are written only while it
			// is not deleted.
			base.WriteProperties(writer);

			if (!IsDeleted)
			{
				// Doubles are turned back into integers with GetInteger and argument 3, pairing
				// with the GetDouble reads in InitializeFromDatabase.
				writer.Write("Width", DomainUtilityFunctions.GetInteger(this.Size.Width, 3));
				writer.Write("Height", DomainUtilityFunctions.GetInteger(this.Size.Height, 3));
				// Invariant culture keeps the matrix text parseable by Matrix.Parse on load.
				string matrix = this.TransformMatrix.ToString(CultureInfo.InvariantCulture);
				writer.Write("TransformMatrix", matrix);
				string canvasTransformMatrix = this.CanvasTransformMatrix.ToString(CultureInfo.InvariantCulture);
				writer.Write("CanvasTransformMatrix", canvasTransformMatrix);

				// Legend values are converted with GetInteger and then written as doubles, so the
				// integer form is what gets stored.
				writer.WriteDouble("LegendLeft", (double)DomainUtilityFunctions.GetInteger(this.SystemLayoutLegendLeft, 3));
				writer.WriteDouble("LegendTop", (double)DomainUtilityFunctions.GetInteger(this.SystemLayoutLegendTop, 3));
				writer.WriteDouble("LegendHeight", (double)DomainUtilityFunctions.GetInteger(this.SystemLayoutLegendHeight, 3));
				writer.WriteDouble("LegendColumnWidth", (double)DomainUtilityFunctions.GetInteger(this.SystemLayoutLegendColumnWidth, 3));
				// Column counts are whole numbers and are written without conversion.
				writer.Write("LegendColumnCount", SystemLayoutLegendColumnCount);

				// The enum widths written here, ushort and byte, match the widths read back on
				// load.
				writer.Write("CrossFloorConnectionRequire", (ushort)this.CrossFloorConnectionRequire);
				writer.Write("SelectedBackground", (byte)selectedBackground);
				writer.Write("IsFloorHidden", this.IsFloorHidden);

				writer.WriteDouble("AreaTemplatesLegendLeft", (double)DomainUtilityFunctions.GetInteger(this.AreaTemplatesLegendLeft, 3));
				writer.WriteDouble("AreaTemplatesLegendTop", (double)DomainUtilityFunctions.GetInteger(this.AreaTemplatesLegendTop, 3));
				writer.WriteDouble("AreaTemplatesLegendHeight", (double)DomainUtilityFunctions.GetInteger(this.AreaTemplatesLegendHeight, 3));
				writer.WriteDouble("AreaTemplatesLegendColumnWidth", (double)DomainUtilityFunctions.GetInteger(this.AreaTemplatesLegendColumnWidth, 3));
				writer.Write("AreaTemplatesLegendColumnCount", AreaTemplatesLegendColumnCount);

				writer.WriteDouble("ShadeDriveLayoutLegendLeft", (double)DomainUtilityFunctions.GetInteger(this.ShadeDriveLayoutLegendLeft, 3));
				writer.WriteDouble("ShadeDriveLayoutLegendTop", (double)DomainUtilityFunctions.GetInteger(this.ShadeDriveLayoutLegendTop, 3));
				writer.WriteDouble("ShadeDriveLayoutLegendHeight", (double)DomainUtilityFunctions.GetInteger(this.ShadeDriveLayoutLegendHeight, 3));
				writer.WriteDouble("ShadeDriveLayoutLegendColumnWidth", (double)DomainUtilityFunctions.GetInteger(this.ShadeDriveLayoutLegendColumnWidth, 3));
				writer.Write("ShadeDriveLayoutLegendColumnCount", ShadeDriveLayoutLegendColumnCount);

				// The identifier and activation state complete the row.
				writer.Write("Xid", this.Xid);
				writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);
			}
		}

		/// <summary>
		/// This method helps to delete the descendants
		/// </summary>
		protected override void DeleteDescendants()
		{
			// All child collections on the sheet are deleted before the base class deletes its own
			// descendants.
			ChildGraphicalObjects.DeleteAll();
			ChildGraphicalLines.DeleteAll();
			ChildFloorPlanImages.DeleteAll();
			ChildGraphicalPerimeters.DeleteAll();
			ChildGraphicalClouds.DeleteAll();

			base.DeleteDescendants();
		}

		/// <summary>
		/// This method helps to add new child
		/// </summary>
		/// <param name="child">Node</param>
		internal override void AssignItemInternal(ProjectDomainObjectBase child)
		{
			// Only areas are accepted, and they are handed to the warehouse reference rather than
			// kept on the sheet. A null child or any other child type throws an invalid-argument
			// exception.
			if (child == null)
			{
				throw new BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.Invalid_Argument, new object[] { "child" });
			}
			else if (child.ObjectType == ObjectType.DOT_Area)
			{
				AssignedWarehouseRef.AssignItem((Area)child);
			}
			else
			{
				throw new BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.Child_type_is_not_supported, new object[] { typeof(DomainDeviceBase).ToString() });
			}
		}

		/// <summary>
		/// This method helps to unassign the child
		/// </summary>
		/// <param name="child">Node</param>
		internal override void UnassignItemInternal(ProjectDomainObjectBase child)
		{
			// Mirrors AssignItemInternal: only areas are accepted, and they are removed from the
			// warehouse reference. Null or any other type throws.
			if (child == null)
			{
				throw new BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.Invalid_Argument, new object[] { "child" });
			}
			else if (child.ObjectType == ObjectType.DOT_Area)
			{
				AssignedWarehouseRef.UnassignItem((Area)child);
			}
			else
			{
				throw new BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.Child_type_is_not_supported, new object[] { typeof(DomainDeviceBase).ToString() });
			}
		}

		/// <summary>
		/// This method helps to clone the graphicalsheet
		/// </summary>
		/// <param name="parent">Parent of the cloned graphicalsheet.</param>
		/// <returns>The cloned graphicalsheet.</returns>
		protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
		{
			// Stays null, and null is returned, when the associated area is not in the clipboard
			// cache.
			GraphicalSheet graphicalSheet = null;
			// A sheet is pasted only together with its area, because the clone needs the cloned
			// area to attach to.
			if (ClipboardContext.Instance.Cache.ContainsKey(this.AssociatedDomainObject))
			{
				// Autosave is disabled around the whole paste, so the many changes below happen
				// inside one block.
				using (AutoSaveManager.Instance.DisableBlock())
				{
					ProjectDomainObjectBase area = (ProjectDomainObjectBase)(ClipboardContext.Instance.Cache[this.AssociatedDomainObject]);
					Project project = Project.Fetch();
					IDictionary<object, object> pasteOptions = ClipboardContext.Instance.Options;
					// The new sheet takes the next free sheet name based on the parent's name, and
					// is given the cloned area and this sheet's drawing data.
					graphicalSheet = project.AddNewGraphicalSheet(project.GetNextAvailableNameInList(ObjectType.GraphicalSheet, parent.Name),
						area, this.DrawingData);
					// before pasting graphical other we must be sure about floor setting information
					graphicalSheet.FloorHeight = floorSetting.Height;

                    // Only a floor paste moves the new sheet in relation to this sheet in the
                    // project.
                    if( pasteOptions.ContainsKey(PasteTypes.Floor))
					    project.MoveGraphicalSheet(graphicalSheet, this, false);
					
					//keep a track for matching of cloned floor 
					ClipboardContext.Instance.Cache.Add(this, graphicalSheet);

					//Paste the floor plan image
					this.ChildFloorPlanImages.PasteAllIn(graphicalSheet);

					//Paste the Graphical Node, associated with Area
					foreach (GraphicalDomainObjectBase childGraphicalObject in this.ChildGraphicalObjects)
					{
						// A child graphic is pasted only if its domain object was copied as well.
						// Each pasted graphic then refreshes its cross-sheet references.
						if (ClipboardContext.Instance.Cache.ContainsKey((childGraphicalObject as IGraphicalDomainObject).GetAssociatedDomainObject()))
						{
							GraphicalDomainObjectBase grapDomainObject = childGraphicalObject.PasteIn(graphicalSheet) as GraphicalDomainObjectBase;
							if(grapDomainObject != null)
								grapDomainObject.UpdateAllCrossSheetReferences();
						}
					}

					// Leaf areas under the floor that are drawn and are neither sheets nor
					// instance areas get device, shade and fixture graphics rebuilt on the clone
					// side.
					IEnumerable<Area> leafAreas = this.AssociatedDomainObject.GetLeafAreaUnderFloor()
						.Where(area => area.DefaultAssignedGraphicalObject != null && !area.IsSheet() && !area.IsInstanceArea);

					foreach (Area curArea in leafAreas)
					{
						Area currentArea = (Area)(ClipboardContext.Instance.Cache[curArea]);
						
						//GraphicalNode should only be created for node associated with FixtureAssignment for every leg.
						//Other Nodes will create GraphicalNode, as graphical node is atryamic  object to Fixture Assignment
						//GraphicalNode and GraphicalDevice should only be created if it is present in cliopboard cache.
						//In case of GraphicalNode for FixtureAssignment, additional key check is requried, because number of fixture assignment can be changed during paste.
						//case:copy node with 1 fixture assignment from one floor to another. Now update number of fixture assignment to 3 and paste in different floor.
						//Results is creation of 3 similar node. However two node don't have corresponding GraphicalNode in clipboard cache.		
						CreateGraphicalDeviceAndShadeofArea(currentArea);
                        // Only drawable switch-leg assignments whose fixture has no fixture group
                        // are handled here.
                        foreach (FixtureAssignment fixtureAssignment in curArea.ObservableSwitchLegs.SelectMany(swl => swl.ChildFixtureAssignments).
								Where(fa => fa.SupportGraphicalObject() && fa.AssignedFixture.AssociatedFixtureGroup == null))
						{
							// Assignments that were not copied have no clone and are skipped.
							if (ClipboardContext.Instance.Cache.ContainsKey(fixtureAssignment))
							{
								FixtureAssignment clonedFixtureAsgn = (FixtureAssignment)(ClipboardContext.Instance.Cache[fixtureAssignment]);
								if ((clonedFixtureAsgn.BelridorParent as SwitchLeg).ObjectType == ObjectType.SwitchLeg)
								{
									// Example: for a new-style source with a clone whose
									// NumberOfFixtures is 3 and which already has 1 graphic, 3 - 1
									// = 2 graphics are added. For an old-style source, one graphic
									// is added only when the clone has none.
									int numberOfGraphicalFixtureAssignment = 0;
									if (fixtureAssignment.DefaultAssignedGraphicalObject != null && ((GraphicalFixtureAssignment)fixtureAssignment.DefaultAssignedGraphicalObject).IsNewStyleAssignment)
									{
										numberOfGraphicalFixtureAssignment = (int)clonedFixtureAsgn.NumberOfFixtures - clonedFixtureAsgn.AssignedGraphicalObjectReadOnlyCollection.Count;
									}
									else
									{
										numberOfGraphicalFixtureAssignment = clonedFixtureAsgn.DefaultAssignedGraphicalObject == null ? 1 : 0;
									}
									// The loop counts from 1 up to the computed number. A result
									// of zero or less adds nothing.
									for (int i = 1; i <= numberOfGraphicalFixtureAssignment; i++)
									{
										currentArea.DefaultParentFloor.AddNewGraphicalObject(GraphicalItemType.FixtureAssignment, clonedFixtureAsgn);
									}
									// The fixture's assignment count is recalculated after the
									// graphics are added, so it sees the final set.
									clonedFixtureAsgn.AssignedFixture.RecalculateFixtureAssignmentCount(clonedFixtureAsgn, null);
								}
							}
						}
                        // Emitter assignments get a graphic only when the source had one and the
                        // clone still lacks one, so each gains at most one.
                        foreach (FixtureAssignment fixtureAssignment in curArea.ObservableEmitters.SelectMany(emitter => emitter.GetFixtureAssignments()).Where(fa => fa.SupportGraphicalObject()))
						{
							if (ClipboardContext.Instance.Cache.ContainsKey(fixtureAssignment))
							{
								FixtureAssignment clonedFixtureAsgn = (FixtureAssignment)(ClipboardContext.Instance.Cache[fixtureAssignment]);
								if (fixtureAssignment.DefaultAssignedGraphicalObject != null && clonedFixtureAsgn.DefaultAssignedGraphicalObject == null)
								{
									currentArea.DefaultParentFloor.AddNewGraphicalObject(GraphicalItemType.FixtureAssignment, clonedFixtureAsgn);
								}
								// The count is recalculated for every copied emitter assignment,
								// whether or not a graphic was added.
								clonedFixtureAsgn.AssignedFixture.RecalculateFixtureAssignmentCount(clonedFixtureAsgn, null);
							}
						}
					}

					//Line in the graphical object container will be of three types WireConnection, WireJumper and GraphicalAreaComposite
					//Clone the wire connections belonging to none of the areas.
					this.ChildGraphicalLines.PasteAllIn(graphicalSheet);

					//Clone the graphical notes
					this.ChildGraphicalNotes.PasteAllIn(graphicalSheet);

					//Clone the graphical clouds
					this.ChildGraphicalClouds.PasteAllIn(graphicalSheet);

					//Clone the graphical perimeters
					this.ChildGraphicalPerimeters.PasteAllIn(graphicalSheet);
				}
			}
			// Null here means nothing was pasted, because the area was not copied.
			return graphicalSheet;
		}

		/// <summary>
		/// This method helps to clone the association
		/// </summary>
		internal override void CloneAssociations()
		{
			// Works only after CloneInternal has recorded this sheet in the clipboard cache.
			// Without that entry nothing is copied.
			if (ClipboardContext.Instance.Cache.ContainsKey(this))
			{
				GraphicalSheet clonedGraphicalSheet = (GraphicalSheet)ClipboardContext.Instance.Cache[this];

				// The warehouse is assigned only if this sheet has one and that warehouse area was
				// copied too.
				if (IsWareHouseAreaExist && ClipboardContext.Instance.Cache.ContainsKey(this.GetWarehouseArea()))
				{
					clonedGraphicalSheet.AssignWarehouse((Area)ClipboardContext.Instance.Cache[this.GetWarehouseArea()]);
				}
				// Assigned straight to the fields, so these two copies raise no change event and
				// do not mark the clone dirty.
				clonedGraphicalSheet.selectedBackground = selectedBackground;
				clonedGraphicalSheet.isFloorHidden = isFloorHidden;

			}
		}

		/// <summary>
		/// This method helps to know whether cloned or not
		/// </summary>
		/// <param name="cloneDomainObject">DomainObjectBase</param>
		/// <returns>true if cloned</returns>
		protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
		{
			// The clone matches when its area, child objects, lines and notes are each clones of
			// this sheet's. Size, matrices and legends are not compared.
			GraphicalSheet clonedGraphicalSheet = cloneDomainObject as GraphicalSheet;
			if (!AssociatedDomainObject.IsCloneOf(clonedGraphicalSheet.AssociatedDomainObject) ||
				!ChildGraphicalObjects.IsCloneOf(clonedGraphicalSheet.ChildGraphicalObjects) ||
				!ChildGraphicalLines.IsCloneOf(clonedGraphicalSheet.ChildGraphicalLines) ||
				!ChildGraphicalNotes.IsCloneOf(clonedGraphicalSheet.ChildGraphicalNotes) )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// This method helps to Deletes the graphical node and node
		/// </summary>
		internal override void DeleteGraphicalObjectAndAssociatedDomainObjectInternal()
		{
			// The parent floor and the links are captured before the base call deletes the sheet
			// and its area.
			Area parentFloor = this.AssociatedDomainObject.GetParentFloor();
			// Distinct keeps a link shared by several devices from being handled twice.
			List<Link> parentLinks = this.AssociatedDomainObject.GetAllDevices().SelectMany(device => device.GetLinksAssignedTo()).Distinct().ToList();
			base.DeleteGraphicalObjectAndAssociatedDomainObjectInternal();
            // The parent floor is deleted as well once it has no areas left.
            if (!parentFloor.GetAreas().Any())
			    parentFloor.Delete();

			parentLinks.ForEach(link =>
				{
					// Each link decides whether to delete itself. A link that survives has
					// ReverseLinkOrderAfterSplit applied to it.
					link.DeleteLinkIfRequired();
					if (!link.IsDeleted) link.ReverseLinkOrderAfterSplit(link);
				});
		}

		#endregion
	}
}
