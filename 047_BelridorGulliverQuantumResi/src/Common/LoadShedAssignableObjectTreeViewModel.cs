/*
 * Backs a load-shed programming screen. The user picks an area or zone in a tree, then chooses or
 * types a trim level and a load-shed offset for it. Chosen values are read from and written to the
 * node's associated preset assignment, and choosing an area passes the value on to the zones of
 * its leaf areas. Typed trim text is parsed and range-checked, and a new value is merged into a
 * rebuilt, sorted list of offered trims. Overrides of base hooks supply load-shed level lists,
 * hide two assignable object types and block add/remove of offset assignments.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Common
{
	using System.Collections.Generic;

	using Belridor.Gulliver.InfoObjects.ReferenceInfo;
	using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
	using Belridor.Gulliver.Infrastructure.ExceptionFramework;
	using Belridor.Gulliver.Infrastructure.I18N;
	using Belridor.Gulliver.Infrastructure.Utilities;
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.QuantumResi.Programming;

	public class LoadShedAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
	{
		/// <summary>
		/// Backing store for TrimParameterValueCollection. It is created empty on first read and is
		/// always replaced as a whole, never edited in place, when trims are reset or a new value
		/// is merged.
		/// </summary>
		private ObservableCollection<ParameterValueDisplayObject> trimParameterValueCollection;

		/// <summary>
		/// Highest typed trim that is accepted; both UpdateTrimValueForDimmedAndOblaniaZone and
		/// AddNewTrimInTrimCollectionAndUpdateSelectedTrim ignore values above it.
		/// </summary>
		private const int MAX_TRIM_VALUE = 90;
		/// <summary>
		/// Lowest trim accepted by UpdateTrimValueForDimmedAndOblaniaZone.
		/// AddNewTrimInTrimCollectionAndUpdateSelectedTrim excludes it, so a typed 0 can be stored
		/// but is never added to the offered list.
		/// </summary>
		private const int MIN_TRIM_VALUE = 0;

		public override ProgramAction SupportedProgramAction
		{
			// Ties this view model to the DefineLoadShed program action.
			get { return ProgramAction.DefineLoadShed; }
		}

		#region Common Properties

		/// <summary>
		/// Gets the level parameter value collection.
		/// </summary>
		public override ICollection<ParameterValueDisplayObject> SwitchedLevelParameterValueCollection
		{
			get
			{
				ICollection<ParameterValueDisplayObject> levelParameterValueCollection;
				// For QWKButton, a new collection is built from the switched-zone defaults on
				// every read; other object types use the base list.
				if (this.SelectedAssignObjectType == AssignObjectType.QWKButton)
				{
					levelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Switched, false));
				}
				else
				{
					levelParameterValueCollection = base.SwitchedLevelParameterValueCollection;
				}

				return levelParameterValueCollection;
			}
		}

		public ParameterValueDisplayObject SelectedTrimValue
		{
			get
			{
				ParameterValueDisplayObject selectedTrimValue = null;
				AssignableObjectModelViewBase nodeModelViews = this.SelectedNode as AssignableObjectModelViewBase;

				// An area reports its own TrimValue only when its zones do not vary. A varying
				// area falls through to the path below and uses the area's own preset assignment,
				// if it has one.
				if (nodeModelViews is AreaModelView && !(nodeModelViews as AreaModelView).IsVaryingTrimValue)
				{
					return (nodeModelViews as AreaModelView).TrimValue;
				}
				else
				{
					PresetAssignmentModelView presetAssignmentMV = nodeModelViews.AssociatedPresetAssignmentModelView;
					if (presetAssignmentMV != null)
					{
						// Single throws unless exactly one entry matches both the assignment's
						// command type and its trim, so the trim list must already hold the stored
						// value; ReInitailizeSelectedTrimValue merges it in.
						selectedTrimValue = TrimParameterValueCollection.Single(val => val.DisplayObjectCommand == presetAssignmentMV.AssignmentCommandType && val.DisplayValue == presetAssignmentMV.Trim);
					}
				}

				return selectedTrimValue;
			}
			set
			{
				ParameterValueDisplayObject newTrimValue = value;
				AssignableObjectModelViewBase nodeMV = this.SelectedNode as AssignableObjectModelViewBase;
				// For an area, the value is pushed to every load-shed-capable zone of its leaf
				// areas. For a zone, it goes only into the zone's own preset assignment, and a
				// null value is ignored.
				if (nodeMV is AreaModelView)
				{
					this.UpdateTrimValueForAssignableObjectUsingArea(nodeMV, newTrimValue);
				}
				else if (nodeMV.AssociatedPresetAssignmentModelView != null && newTrimValue != null)
				{
					nodeMV.AssociatedPresetAssignmentModelView.Trim = newTrimValue.DisplayValue;
				}

				// Both names are raised because the list selection and the typed text read the
				// same stored trim.
				RaisePropertyChangedEvent("SelectedTrimValue");
				RaisePropertyChangedEvent("CurrentTrimValue");
			}
		}

		public string CurrentTrimValue
		{
			get
			{
				AssignableObjectModelViewBase nodeMV = this.SelectedNode as AssignableObjectModelViewBase;
				// Only areas and zones whose control type supports load shed show a trim; other
				// zones show an empty string.
				if ((this.SelectedNode is AreaModelView) || (nodeMV.ControlType.DoesSupportLoadShed()))
				{
					return this.SelectedTrimValue.DisplayString;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				int convertedTrimValue;
				// Text that does not parse is dropped and raises no change. Example: "35%" loses
				// its percent sign, parses to 35 and goes to
				// UpdateTrimValueForDimmedAndOblaniaZone(35).
				if (this.ConvertTrimValueFromStringToInt32(value, out convertedTrimValue))
				{
					this.UpdateTrimValueForDimmedAndOblaniaZone(convertedTrimValue);
					RaisePropertyChangedEvent("CurrentTrimValue");
				}
			}
		}

		/// <summary>
		/// Gets and sets the collection of trim values.
		/// </summary>
		public ObservableCollection<ParameterValueDisplayObject> TrimParameterValueCollection
		{
			get
			{
				// Created on demand, so readers get an empty list rather than null even after
				// ResetTrimParameterValueCollection assigns null.
				if (this.trimParameterValueCollection == null)
				{
					this.trimParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>();
				}

				return this.trimParameterValueCollection;
			}

			set
			{
				// Compares references, so a notification fires only when a different collection
				// instance is assigned, which is how the rebuild methods publish a changed list.
				if (this.trimParameterValueCollection != value)
				{
					this.trimParameterValueCollection = value;
					RaisePropertyChangedEvent("TrimParameterValueCollection");
				}
			}
		}


		/// <summary>
		/// Gets a collection of Load Shed offset Value.
		/// </summary>
		public ObservableCollection<ParameterValueDisplayObject> LoadShedOffsetValueCollection
		{
			get
			{
				ObservableCollection<ParameterValueDisplayObject> loadShedOffsetValueCollection = null;

				// The local is always null at this point, so each read returns a fresh collection
				// built from the ZONE_OBLANIA defaults for SetGreenOffsetValue.
				if (loadShedOffsetValueCollection == null)
				{
					loadShedOffsetValueCollection = new ObservableCollection<ParameterValueDisplayObject>(
					AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.ZONE_OBLANIA, AssignmentCommandType.SetGreenOffsetValue));
				}

				return loadShedOffsetValueCollection;
			}

		}

		/// <summary>
		/// Gets and sets the selected Preset object's Assignment Parameter value.
		/// </summary>
		public ParameterValueDisplayObject SelectedLoadShedOffset
		{
			get
			{
				ParameterValueDisplayObject loadShedOffsetValue = null;
				AssignableObjectModelViewBase nodeMV = this.SelectedNode as AssignableObjectModelViewBase;

				// If its an area we need to basically see if all the children area's have the same load shed offset value or else nothing is selected
				if (nodeMV is AreaModelView && !(nodeMV as AreaModelView).IsVaryingGreenOffsetValue)
				{
					return (nodeMV as AreaModelView).GreenOffsetValue;
				}
				else
				{
					// For Individual assignable object.
					PresetAssignmentModelView presetAssignmentMV = nodeMV.AssociatedPresetAssignmentModelView;
					if (presetAssignmentMV != null)
					{
						// Same lookup rule as the trim getter: Single throws unless exactly one
						// default offset matches the assignment's command type and its
						// GreenOffset.
						loadShedOffsetValue = this.LoadShedOffsetValueCollection.Single(
							val => val.DisplayObjectCommand == presetAssignmentMV.AssignmentCommandType && val.DisplayValue == presetAssignmentMV.GreenOffset);
					}
				}

				return loadShedOffsetValue;
			}

			set
			{
				ParameterValueDisplayObject newLoadShedOffsetValue = value;
				AssignableObjectModelViewBase nodeMV = this.SelectedNode as AssignableObjectModelViewBase;

				// If its an area we need to update the load shed offset value of all its children
				if (nodeMV is AreaModelView)
				{
					this.UpdateLoadShedOffsetValueForAssignableObjectUsingArea(nodeMV, newLoadShedOffsetValue);
				}
				else if (nodeMV.AssociatedPresetAssignmentModelView != null && newLoadShedOffsetValue != null)
				{
					// For Individual assignable object update the load shed offset value.
					nodeMV.AssociatedPresetAssignmentModelView.GreenOffset = newLoadShedOffsetValue.DisplayValue;
				}

				// SelectedLoadShedOffsetValue is raised too, because it is read from
				// SelectedLoadShedOffset.
				RaisePropertyChangedEvent("SelectedLoadShedOffset");
				RaisePropertyChangedEvent("SelectedLoadShedOffsetValue");
			}
		}

		/// <summary>
		/// Gets and sets the displayValue of the selected load shed offset.
		/// This is a helper property to retrieve displayValue for the selected load shed offset or to
		/// set the selected load shed offset.
		/// </summary>
		public int SelectedLoadShedOffsetValue
		{
			get { return this.SelectedLoadShedOffset.DisplayValue; }
			set
			{
				// When the value is set, find the corresponding ParameterValueDisplayObject from the collection
				// and update the selected load shed offset.
				if (this.SelectedLoadShedOffset == null || this.SelectedLoadShedOffsetValue != value)
				{
					this.SelectedLoadShedOffset = this.LoadShedOffsetValueCollection.Select(parameterValueDisplayObject => parameterValueDisplayObject)
						.Where(parameterValueDisplayObject => parameterValueDisplayObject.DisplayValue == value)
						.SingleOrDefault();
				}
			}
		}
		#endregion Common Properties

		#region Constructor

		public LoadShedAssignableObjectTreeViewModel()
		{
		}

		#endregion /Constructor

		/// <summary>
		/// Passes the chosen offset on to zones. A leaf area is handled directly; otherwise each
		/// area in ChildLeafAreaModelViewList is handled in turn.
		/// </summary>
		private void UpdateLoadShedOffsetValueForAssignableObjectUsingArea(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject selectedLoadShedOffsetValue)
		{
			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView.IsLeaf)
			{
				this.UpdateLoadShedOffsetValueForAssignableObjectUsingLeafArea(areaModelView, selectedLoadShedOffsetValue);
			}
			else
			{
				foreach (AreaModelView leafArea in areaModelView.ChildLeafAreaModelViewList)
				{
					this.UpdateLoadShedOffsetValueForAssignableObjectUsingLeafArea(leafArea, selectedLoadShedOffsetValue);
				}
			}
		}

		/// <summary>
		/// Only zones that have a preset assignment and control type ZONE_OBLANIA are changed. Both
		/// the command type and GreenOffset are overwritten from the chosen value.
		/// </summary>
		private void UpdateLoadShedOffsetValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, ParameterValueDisplayObject selectedLoadShedOffsetValue)
		{
			foreach (AssignableObjectModelViewBase assignableObjectModelView in areaModelView.ZoneModelViewCollection)
			{
				if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null && assignableObjectModelView.ControlType == ControlType.ZONE_OBLANIA)
				{
					assignableObjectModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType = selectedLoadShedOffsetValue.DisplayObjectCommand;
					assignableObjectModelView.AssociatedPresetAssignmentModelView.GreenOffset = selectedLoadShedOffsetValue.DisplayValue;
				}
			}
		}

		/// <summary>
		/// Same leaf-area handling as the offset update, applied to trims.
		/// </summary>
		private void UpdateTrimValueForAssignableObjectUsingArea(AssignableObjectModelViewBase assignableObjectModelView, ParameterValueDisplayObject selectedTrimValue)
		{
			AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
			if (areaModelView.IsLeaf)
			{
				this.UpdateTrimValueForAssignableObjectUsingLeafArea(areaModelView, selectedTrimValue);
			}
			else
			{
				foreach (AreaModelView leafArea in areaModelView.ChildLeafAreaModelViewList)
				{
					this.UpdateTrimValueForAssignableObjectUsingLeafArea(leafArea, selectedTrimValue);
				}
			}
		}

		/// <summary>
		/// Changes zones that have a preset assignment and whose control type supports load shed.
		/// The command type is always set to GoToGreenTrim, whatever command the chosen value
		/// carries.
		/// </summary>
		private void UpdateTrimValueForAssignableObjectUsingLeafArea(AreaModelView areaModelView, ParameterValueDisplayObject selectedTrimValue)
		{
			foreach (AssignableObjectModelViewBase assignableObjectModelView in areaModelView.ZoneModelViewCollection)
			{
				if (assignableObjectModelView.AssociatedPresetAssignmentModelView != null && assignableObjectModelView.ControlType.DoesSupportLoadShed())
				{
					assignableObjectModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GoToGreenTrim;
					assignableObjectModelView.AssociatedPresetAssignmentModelView.Trim = selectedTrimValue.DisplayValue;
				}
			}
		}

		private void UpdateTrimValueForDimmedAndOblaniaZone(int expectedTrimValue)
		{
			// Values outside 0..90 are ignored entirely.
			if (expectedTrimValue >= MIN_TRIM_VALUE && expectedTrimValue <= MAX_TRIM_VALUE)
			{
				if (this.SelectedNode is AreaModelView)
				{
					// For an area, typed trims take effect only while QWKButton is the selected
					// object type.
					if (this.SelectedAssignObjectType == AssignObjectType.QWKButton)
					{
						// The offered list is extended first, so the SelectedTrimValue lookup can
						// find the new value afterwards.
						this.AddNewTrimInTrimCollectionAndUpdateSelectedTrim(expectedTrimValue);
						// A separate display object with the GoToGreenTrim command carries the
						// value to each zone of the area.
						ParameterValueDisplayObject newTrimParameterValueDisplayObject = new ParameterValueDisplayObject(
							I18NUtilities.ConvertToTrimPercentString(expectedTrimValue),
							expectedTrimValue,
							AssignmentCommandType.GoToGreenTrim);

						this.UpdateTrimValueForAssignableObjectUsingArea(this.SelectedNode as AssignableObjectModelViewBase, newTrimParameterValueDisplayObject);
					}
				}
				else if (this.SelectedNode is ZoneModelView)
				{
					ZoneModelView zoneModelView = this.SelectedNode as ZoneModelView;
					// Retyping the zone's current trim changes nothing, and zones that do not
					// support load shed are skipped.
					if (zoneModelView.AssociatedPresetAssignmentModelView != null && zoneModelView.ControlType.DoesSupportLoadShed()
						&& expectedTrimValue != zoneModelView.AssociatedPresetAssignmentModelView.Trim)
					{
						// Example: the zone's trim is 20 and the user types "35". 35 is merged
						// into the offered list, then the assignment gets GoToGreenTrim and Trim
						// 35.
						this.AddNewTrimInTrimCollectionAndUpdateSelectedTrim(expectedTrimValue);
						zoneModelView.AssociatedPresetAssignmentModelView.AssignmentCommandType = AssignmentCommandType.GoToGreenTrim;
						zoneModelView.AssociatedPresetAssignmentModelView.Trim = expectedTrimValue;
					}
				}
			}
		}

		private void AddNewTrimInTrimCollectionAndUpdateSelectedTrim(int newLevel)
		{
			// If out of range, fall back to previous value.
			if (newLevel > MIN_TRIM_VALUE && newLevel <= MAX_TRIM_VALUE)
			{
				ParameterValueDisplayObject valueToAddInCollection = new ParameterValueDisplayObject(I18NUtilities.ConvertToTrimPercentString(newLevel), newLevel, AssignmentCommandType.GoToGreenTrim);

				// If level does not exist in list of displayed levels, then add it.
				if (this.TrimParameterValueCollection.ToList().BinarySearch(valueToAddInCollection, new ParameterValueDisplayObjectComparer()) < 0)
				{
					// The list is rebuilt from the zone trim defaults plus the new value, so a
					// custom value merged earlier is dropped when another one is added.
					var loadShedParameterValueTrimCollection = new List<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GoToGreenTrim));

					loadShedParameterValueTrimCollection.Add(valueToAddInCollection);
					// Sorting keeps the list in the order that the next BinarySearch depends on.
					loadShedParameterValueTrimCollection.Sort(new ParameterValueDisplayObjectComparer());
					this.TrimParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(loadShedParameterValueTrimCollection);
				}
			}
		}

		/// <summary>
		/// Converts the String Trim Value To Int32.
		/// </summary>
		/// <param name="expectedTrimValue">Value in String format.</param>
		/// <param name="result">Value in int.</param>
		/// <returns>True or false based on the result.</returns>
		private bool ConvertTrimValueFromStringToInt32(string expectedTrimValue, out int result)
		{
			bool conversionStatus = false;

			// A trailing percent symbol of the current culture is removed first; for example,
			// "45%" becomes "45" and parses to 45.
			if (expectedTrimValue.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
			{
				expectedTrimValue = I18NUtilities.RemovePercentSymbol(expectedTrimValue);
			}

			// On failure, Int32.TryParse sets result to 0. Its default integer style accepts
			// surrounding whitespace, so " 45 " also succeeds.
			if (Int32.TryParse(expectedTrimValue, out result))
			{
				conversionStatus = true;
			}

			return conversionStatus;
		}

		/// <summary>
		/// Rebuilds the trim list from the defaults, then merges the node's stored trim so the
		/// Single lookup in SelectedTrimValue finds it.
		/// </summary>
		private void ReInitailizeSelectedTrimValue()
		{
			if (this.SelectedNode is AssignableObjectModelViewBase)
			{
				AssignableObjectModelViewBase nodeMV = this.SelectedNode as AssignableObjectModelViewBase;

				this.ResetTrimParameterValueCollection();                

				PresetAssignmentModelView presetAssignmentMV = nodeMV.AssociatedPresetAssignmentModelView;
				if ((presetAssignmentMV != null) && (nodeMV.ControlType.DoesSupportLoadShed()))
				{
                   this.AddNewTrimInTrimCollectionAndUpdateSelectedTrim(presetAssignmentMV.Trim);
				}
			}
		}

		/// <summary>
		/// Clears the list, then refills it with the zone trim defaults only for zones and areas.
		/// Other node types get the empty list created on demand.
		/// </summary>
		private void ResetTrimParameterValueCollection()
		{
			this.TrimParameterValueCollection = null;
			var nodeMV = this.SelectedNode as AssignableObjectModelViewBase;
			if (nodeMV is ZoneModelView || nodeMV is AreaModelView)
			{
				this.TrimParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Dimmed, AssignmentCommandType.GoToGreenTrim));
			}
		}

		/// <summary>
		/// Switched level choices are the switched-zone defaults minus the first flash-command
		/// entry, found by FirstOrDefault.
		/// </summary>
		private void SetSwitchedLevelParameters()
		{
			// Set LevelParameterValueCollection collection based on Device type.
			this.LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(AssignableObjectModelViewBase.GetDefaultListOfParameters(ControlType.Switched));

			ParameterValueDisplayObject flashCommand = this.LevelParameterValueCollection.FirstOrDefault(p => p.DisplayObjectCommand.IsFlashCommand());

			if (flashCommand != null)
			{
				this.LevelParameterValueCollection.Remove(flashCommand);
			}
		}

		/// <summary>
		/// The base reinitialization runs first, then the trim list and its stored value are
		/// rebuilt.
		/// </summary>
		protected override void ReInitailizeValuesOnEditCommand()
		{
			base.ReInitailizeValuesOnEditCommand();
			this.ReInitailizeSelectedTrimValue();
		}

		/// <summary>
		/// Resets level parameter value collection.
		/// </summary>
		protected override void ResetLevelParameterValueCollection()
		{
			var nodeMV = this.SelectedNode as AssignableObjectModelViewBase;
			// Only QWKButton gets load-shed level lists; all other object types keep the base
			// behaviour.
			if (this.SelectedAssignObjectType == AssignObjectType.QWKButton)
			{
				if (nodeMV != null)
				{
					// Both collections are cleared first, so a load type not listed below leaves
					// them null.
					this.ColorLevelParameterValueCollection = null;
					this.LevelParameterValueCollection = null;
					// Area load types are refreshed for the selected object type before
					// AssignedLoadType is read below.
					if (nodeMV is AreaModelView)
					{
						(nodeMV as AreaModelView).UpdateLoadTypeForAllAreas(this.SelectedAssignObjectType);
					}

					switch (nodeMV.AssignedLoadType)
					{
						case AssignLoadType.Shadelvl:
							this.LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.Instance.GetDefaultParameterValuesForLoadShed());
							break;
						case AssignLoadType.MotorShadelvl:
							this.LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.Instance.GetDefaultParameterValuesForLoadShed());
							break;
						case AssignLoadType.Switchedlvl:
							this.SetSwitchedLevelParameters();
							break;
						case AssignLoadType.LevelOrShadelvl:
							this.LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(nodeMV.AssignableObject.GetListOfDisplayParameterValues());
							break;
						case AssignLoadType.DimmedOrSwitchedlvl:
							{
								AreaModelView areaMV = nodeMV as AreaModelView;
								// An area with a dimmed load uses the load-shed defaults; a zone,
								// or an area without one, gets the switched list.
								if (areaMV != null && areaMV.HasDimmedLoad)
								{
									this.LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.Instance.GetDefaultParameterValuesForLoadShed());
								}
								else
								{
									this.SetSwitchedLevelParameters();
								}

								break;
							}

						case AssignLoadType.Nolvl:
							// Nolvl raises an exception keyed by LoadTypeNotSupported instead of
							// leaving an empty list.
							throw new BelridorException(I18NStringKey.LoadTypeNotSupported);
					}
				}
			}
			else
			{
				base.ResetLevelParameterValueCollection();
			}
		}

		/// <summary>
		/// Gets a collection of AssignObjectType
		/// </summary>
		public override ICollection<AssignObjectType> AssignableObjectTypeList
		{
			get
			{
				// Works on a copy of the base list. List.Remove drops the first match and does
				// nothing if the type is absent.
				List<AssignObjectType> assignableObjectTypeList = base.AssignableObjectTypeList.ToList<AssignObjectType>();
				assignableObjectTypeList.Remove(AssignObjectType.PowProg);
				assignableObjectTypeList.Remove(AssignObjectType.PhantomButton);
				return assignableObjectTypeList;
			}
		}

		protected override void UpdateLevelValueForDimmedZone(int expectedLevel)
		{
			// A typed level for a dimmed zone is stored as a GoToGreenTrim parameter for
			// ControlType.Dimmed through AssignObjectTypeHandler.
			AssignObjectTypeHandler.SetSelectedLevelValue(this.SelectedNode as AssignableObjectModelViewBase, this.GetParameterValueDisplayObjectForAssignmentCommandType(expectedLevel, AssignmentCommandType.GoToGreenTrim, ControlType.Dimmed));
		}

		/// <summary>
		/// Level counterpart of the trim merge. It accepts 0..100 and rebuilds the list from the
		/// load-shed level defaults plus the new value, sorted with the comparer that BinarySearch
		/// relies on.
		/// </summary>
		protected override void AddNewLevelInLevelCollectionAndUpdateSelectedLevel(int newLevel)
		{
			// If out of range, fall back to previous value.
			if (newLevel > -1 && newLevel <= 100)
			{
				ParameterValueDisplayObject valueToAddInCollection = new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(newLevel, false), newLevel, AssignmentCommandType.GoToGreenTrim);

				// If level does not exist in list of displayed levels, then add it.
				if (this.LevelParameterValueCollection.ToList().BinarySearch(valueToAddInCollection, new ParameterValueDisplayObjectComparer()) < 0)
				{
					var loadShedParameterValueLevelCollection = new List<ParameterValueDisplayObject>(ControlTypeCommandTypeParameterTypeReference.Instance.GetDefaultParameterValuesForLoadShed());

					loadShedParameterValueLevelCollection.Add(valueToAddInCollection);
					loadShedParameterValueLevelCollection.Sort(new ParameterValueDisplayObjectComparer());
					this.LevelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>(loadShedParameterValueLevelCollection);
				}
			}
		}

		/// <summary>
		/// Adds or removes the preset assignment, except for load shed offset assignments.
		/// </summary>
		protected override void AddRemovePresetAssignment(object parameter)
		{
			// Starts as true, so a parameter that is not an assignable object goes straight to the
			// base.
			bool canAddOrRemove = true;
			AssignableObjectModelViewBase nodeMV = parameter as AssignableObjectModelViewBase;
			if (nodeMV != null)
			{
				if (nodeMV is AreaModelView)
				{
					// For an area, add/remove is blocked while GreenOffset is the selected object
					// type; for a zone, it is blocked when the assignment is SetGreenOffsetValue.
					canAddOrRemove = this.SelectedAssignObjectType != AssignObjectType.GreenOffset;
				}
				else if (nodeMV.AssociatedPresetAssignmentModelView != null)
				{
					canAddOrRemove = nodeMV.AssociatedPresetAssignmentModelView.AssignmentCommandType != AssignmentCommandType.SetGreenOffsetValue;
				}
			}

			if (canAddOrRemove)
			{
				base.AddRemovePresetAssignment(parameter);
			}
		}

		/// <summary>
		/// Sets the default assignable object type.
		/// </summary>
		protected override void SetDefaultAssignableObjectType()
		{
			this.SelectedAssignObjectType = AssignObjectType.QWKButton;
			// Raised so the toggle's enabled state is read again after the object type changes.
			this.RaisePropertyChangedEvent("CanToggleAssignableObjectState");
		}

		/// <summary>
		/// Gets a value indicating whether this instance can toggle Assignable Object State.
		/// </summary>
		public override bool CanToggleAssignableObjectState
		{
			get
			{
				// True when any zone under the project's root area supports load shed or is
				// switched. With no such zone, the state cannot be toggled.
				return this.ProjectModelView.DomainModelView.RootAreaModelView.AllZoneModelViewList.Any(
					zone => zone.ControlType.DoesSupportLoadShed() || zone.ControlType == ControlType.ZONE_SWITCHED);
			}
		}		
	}
}
