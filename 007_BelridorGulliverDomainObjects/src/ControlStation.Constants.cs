/*
 * Manages a wall control station's keypad devices, its faceplate and its engravings. Every
 * AddNewChildInternal variant checks the object type and creates the device. It then either adds a
 * stairwell fixture load (for stairwell controls) or applies device templates and updates the
 * drawing. It always finishes by adding the default option, recomputing the shared faceplate
 * colour and setting fonts. The faceplate colour is kept within the colours every attached device
 * offers, and custom faceplate model numbers are built from the device count and colour type.
 * Engraving data is loaded and matched back to buttons by walking devices in SortOrder and
 * numbering their button groups as consecutive gangs.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ControlStation : ProjectDomainObjectBase, IFinishedGood, IConnectionOwner, IConnectableOwner, IAutoAssociatedController, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IPersonalizableItem
    {
        /// <summary>
        /// Engraving can be ordered only when all five conditions hold: there is a model number,
        /// the faceplate goes through the standard order process, it is ordered for engraving, it
        /// is not already part of the base kit, and the engraving report supports it.
        /// </summary>
        public bool IsEngravingOrderable()
        {
            return !string.IsNullOrEmpty(FetchBelridorModelNumber())
                && CanOrderFaceplateThroughStandardProcess
                && IsFaceplateOrderedForEngraving
                && !IsFaceplateIncludedWithBaseKit
                && IsSupportedInEngravingReport;
        }

        /// <summary>
        /// Looks up the device's own ancestor station rather than using this instance, so the
        /// result reflects whichever station actually holds the device.
        /// </summary>
        private bool IsPicoWallMount(ControlStationDevice controlStationDevice)
        {
            ControlStation cs = controlStationDevice.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
            // True only when the ancestor station exists, has faceplate system info, and the
            // device class supports PICO. The faceplate system must also be none of the four
            // excluded systems (photo, visor matching, weatherproof, special edition); any other
            // system counts as a wall mount.
            return cs != null && cs.FaceplateSystemInfo != null && controlStationDevice.DeviceClassType.IsDeviceClassSupportedForPICO()
                && (cs.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.PicoWallPhoto && cs.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.PicoWallVisorMatching
                    && cs.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.StandardPicoWeatherProof && cs.FaceplateSystemInfo.FaceplateSystem != FaceplateSystem.PicoSpecialEdition);
        }

        private void InitializeDefaultColorIfNull()
        {
            // Checks the backing field, not the property, and only fills it when there is at least
            // one device to take a colour from; an empty station keeps a null colour.
            if (colorInfo == null && this.GetControlStationDevices().Count > 0)
            {
                // The project's preferred colour for the first child's model becomes the station
                // colour; later devices do not influence this initial choice.
                colorInfo = Project.Fetch().GetColorInfo(this.ChildControlStationDevices[0].ModelInfo);
            }
        }

        /// <summary>
        /// This will override any previously set color going from Keypad Multi Selection Mode to Non Multi selection 
        /// </summary>
        public void SetColorFromPreference()
        {
            // Unlike InitializeDefaultColorIfNull this assigns through the property with no null
            // check, so it replaces any existing colour and requires at least one child device.
            ColorInfo = Project.Fetch().GetColorInfo(this.ChildControlStationDevices[0].ModelInfo);
        }

        /// <summary>
        /// Builds an English ordinal. For example, 1 becomes "1st", 22 becomes "22nd", 103 becomes
        /// "103rd" and 57 becomes "57th".
        /// </summary>
        private static string AppendNumericalSuperscript(int number)
        {
            string superscript = string.Empty;
            // The last two digits are checked first because 11, 12 and 13 take "th" despite ending
            // in 1, 2 or 3. For example, 112 gives 12 here and returns "112th".
            int lastTwoDigits = number % 100;
            if (lastTwoDigits >= 11 && lastTwoDigits <= 13)
            {
                return number.ToString() + "th";
            }
            // Outside the teens, the final digit alone picks the suffix.
            switch (number % 10)
            {
                case 1:
                    superscript = "st";
                    break;
                case 2:
                    superscript = "nd";
                    break;
                case 3:
                    superscript = "rd";
                    break;
                default:
                    superscript = "th";
                    break;
            }
            return number.ToString() + superscript;
        }


        /// <summary>
        /// Overwrites the font alignment on every child's engraving style, so any per-device
        /// alignment set before is lost.
        /// </summary>
        internal void UpdateFontAlignmentForChildDevices(EngravingJustifications fontAlignment)
        {
            foreach (ControlStationDevice device in ChildControlStationDevices)
            {
                device.EngravingStyle.FontAlignment = fontAlignment;
            }
        }

        public void InitializeCustomFaceplateModelNumber()
        {
            // Without a custom faceplate the stored number simply mirrors the standard model
            // number.
            if (!(this.IsControlStationHavingCustomFaceplate))
            {
                customFaceplateModelNumber = this.BelridorModelNumber;
            }
            else if (string.IsNullOrEmpty(customFaceplateModelNumber) || !IsCustomFaceplateModelNumberUserDefined.Value)
            {
                // With a custom faceplate, the number is rebuilt only when none is stored or the
                // current one was generated. A value the user typed is kept as long as the
                // user-defined flag is set.
                customFaceplateModelNumber = GetCustomFaceplateModelNumber();
                // Marks the new value as generated so later calls may regenerate it, for example
                // after devices are added or removed.
                isCustomFaceplateModelNumberUserDefined = false;
            }
        }

        private string GetCustomFaceplateModelNumber()
        {
            string customFaceplateModelNumber = null;
            int attachedDeviceCount = ObservableControlStationDevices.Count();
            // A single device gets the "N" postfix and multiple devices get none. For example, one
            // device yields one "C#" and "N"; three devices yield "C#C#C#" and an empty postfix.
            string numberPostFix = (attachedDeviceCount > 1) ? "" : "N";
            // The colour finish's colour type chooses between the "over" and "between" engraving
            // string templates. Both receive the same repeated "C#" block and postfix.
            if (ColorFinish.GetColorTypeSourceForColorFinish() == ColorHeader.Over)
            {
                customFaceplateModelNumber = stringManager.GetString(I18NStringKey.FaceplateOverEngraving, I18NManager.CurrentUICulture, string.Concat(Enumerable.Repeat("C#", attachedDeviceCount)), numberPostFix);
            }
            else
            {
                customFaceplateModelNumber = stringManager.GetString(I18NStringKey.FaceplateBetweenEngraving, I18NManager.CurrentUICulture, string.Concat(Enumerable.Repeat("C#", attachedDeviceCount)), numberPostFix);
            }
            return customFaceplateModelNumber;
        }

        internal void UpdateFaceplateEngravingMembers()
        {
            // Does nothing when no faceplate model is set.
            if (FaceplateModelInfo != null)
            {
                // Matches positions by engraving slot number, so an existing member keeps its text
                // when the faceplate model changes, as long as the new model has the same slot.
                foreach (uint engravingPositionInfoId in FaceplateModelInfo.FaceplateEngravingPositionInfoIds)
                {
                    FaceplateEngravingPositionInfo faceplateEngravingInfo = FaceplateEngravingPositionInfo.Fetch(engravingPositionInfoId);
                    EngravingPosition engravingPosition = EngravingMembers.FirstOrDefault(engravingMember => engravingMember.PositionInfo.EngravingSlotNumber == faceplateEngravingInfo.EngravingSlotNumber);
                    if (engravingPosition != null)
                    {
                        engravingPosition.ChangeEngravingPositionInfo(faceplateEngravingInfo);
                        // Re-applies the existing text after the position info changes so it is
                        // cut to the new position's allowed length.
                        engravingPosition.SetTextOfCorrectLength(engravingPosition.Text, false);
                    }
                    else
                    {
                        // A slot the current members lack gets a new, empty engraving member.
                        EngravingMembers.AddNew(faceplateEngravingInfo);
                    }
                }
                // Receives the full id list of the current faceplate model once all of its slots
                // have been matched or added.
                DeleteEngravingPositionInfos(FaceplateModelInfo.FaceplateEngravingPositionInfoIds);
                // Raised once after all slots are processed, rather than per slot, and marks the
                // station as changed.
                RaisePropertyChangeAndMarkDirty("EngravingMembers");
            }
        }

        /// <summary>
        /// Deletes the faceplate engraving positions whose layout is not one of the given faceplate
        /// model's, that is, the slots the previous faceplate had and the current one lacks.
        /// </summary>
        private void DeleteEngravingPositionInfos(List<uint> faceplateEngravingPositionInfoIds)
        {
            foreach (EngravingPosition engravingPosition in EngravingMembers.Where(engravingMember => engravingMember.PositionInfo == null || !faceplateEngravingPositionInfoIds.Contains(engravingMember.PositionInfo.Id)).ToList())
            {
                engravingPosition.Delete();
            }
        }

        public string GetDescriptionForArchitectureDevices(CultureInfo culture = null)
        {
            string description = string.Empty;
            // A null culture falls back to the current UI culture, so callers can omit it.
            if (culture == null)
            {
                culture = I18NManager.CurrentUICulture;
            }
            // Glass faceplates get their own description; every other finish shares one generic
            // architectural text.
            if (ColorFinish == ColorFinish.Glass)
            {
                description = GetDescriptionForGlassFaceplate(culture);
            }
            else
            {
                description = stringManager.GetString(I18NStringKey.ArchitecturalDevicesDescription, culture);
            }
            return description;
        }

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Collects the links from every child device; the same link can be reached through
            // several devices, so Distinct removes the repeats.
            var linkAssignedTo = ChildControlStationDevices.SelectMany(csd => csd.GetLinksAssignedTo());

            return linkAssignedTo.Distinct();
        }

        internal bool IsGangableWith(ControlStationDeviceInfo controlStationDeviceInfo)
        {
            // A device is gangable only if every existing device accepts it. An empty station has
            // no devices to object, so All returns true.
            return ObservableControlStationDevices.All(controlstationDevice => controlstationDevice.ModelInfo.ControlStationDeviceInfo.IsGangableWith(controlStationDeviceInfo));
        }



        public void LoadEngravingData(Belridor.Gulliver.Engraving.IEngravingDataProvider engravingDataProvider, Action<Belridor.Gulliver.Engraving.EngravingDownloadedData> imageFoundCallback)
        {
            // The gang counter runs across all devices, so gang numbers are global to the station.
            // For example, a first device with two button groups uses gangs 0 and 1, and the next
            // device starts at 2.
            int gang = 0;
            foreach (ControlStationDevice controlStationDevice in GetControlStationDevices().OrderBy(csd => csd.SortOrder))
            {
                // Within a device, button groups are visited in descending SortOrder, and each
                // group uses one gang number.
                foreach (ButtonGroup buttonGroup in controlStationDevice.GetChildButtonGroups().OrderByDescending(bg => bg.SortOrder))
                {
                    foreach (KeypadButton button in buttonGroup.GetAssignedButtons())
                    {
                        // The index is the button's position after sorting the group's buttons by
                        // SortOrder, whatever order the enclosing loop visits them in. For
                        // example, the button with the lowest SortOrder always gets index 0.
                        int index = buttonGroup.GetAssignedButtons().OrderBy(b => b.SortOrder).ToList().IndexOf(button);
                        // Each request carries the station's personalization id, the device's
                        // button kit number and the gang. Results are returned through
                        // imageFoundCallback rather than a return value, so this method does not
                        // wait for or collect them.
                        engravingDataProvider.GetEngravingData(gang, index, new Gulliver.Engraving.EngravingStoreData(this.PersonalizationId.Value, controlStationDevice.GetButtonKitNumber(), gang, false, false), imageFoundCallback);
                    }
                    // Incremented after each group, so the next button group gets the next gang
                    // number.
                    gang++;
                }
            }
        }

        public void ClearEngraving()
        {
            // Passes the clear on to each device; the station itself stores no engraving text
            // here.
            foreach (ControlStationDevice device in GetControlStationDevices())
            {
                device.ClearEngraving();
            }
        }



        public EngravingPosition GetEngravingPositionForEngravingData(Belridor.Gulliver.Engraving.EngravingDownloadedData engravingData)
        {
            EngravingPosition position = null;
            // Flattens all button groups into one list. Devices are taken in SortOrder, and within
            // each device groups are ordered by their first assigned button's ComponentNumber,
            // highest first. The list position is then read as the gang number, so every group
            // must have at least one assigned button.
            List<ButtonGroup> buttonGroups = (from csd in GetControlStationDevices().OrderBy(csd => csd.SortOrder)
                                              from buttonGroup in (from bg in csd.GetChildButtonGroups()
                                                                   orderby bg.GetAssignedButtons()[0].ComponentNumber descending
                                                                   select bg)
                                              select buttonGroup).ToList();

            // An out-of-range gang or position leaves the result null instead of throwing, so
            // callers must handle a null position.
            if (buttonGroups.Count > Convert.ToInt32(engravingData.Gang))
            {
                ButtonGroup group = buttonGroups[Convert.ToInt32(engravingData.Gang)];

                if (group.GetAssignedButtons().Count > Convert.ToInt32(engravingData.PostionNumber))
                {
                    // Only the first engraving position of the matched button is returned, even if
                    // the button has several.
                    position = group.GetAssignedButtons()[Convert.ToInt32(engravingData.PostionNumber)].GetEngravingPositions().FirstOrDefault();
                }
            }

            return position;
        }

        public bool SupportsEngravingIconsDuringImport
        {
            get
            {
                // Without a device collection the answer is false. With an empty collection All
                // returns true.
                if (childControlStationDevices != null)
                {
                    return childControlStationDevices.All(csd => csd.SupportsEngravingIconsDuringImport);
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the number of buttons that are assigned to a button group.
        /// </summary>
        public int GetEngravableItemCount()
        {
            // Gathers every button group of every device; the count below is of their assigned
            // buttons, not of the groups.
            IEnumerable<ButtonGroup> engraveableButtons = from csd in GetControlStationDevices()
                                                          from buttonGroup in csd.GetChildButtonGroups()
                                                          select buttonGroup;

            if (engraveableButtons == null)
            {
                return -1;
            }

            // For example, two devices with groups of 3 and 4 assigned buttons give 7.
            return engraveableButtons.SelectMany(bg => bg.GetAssignedButtons()).Count();
        }

        internal ColorInfo GetInternalColorInfo()
        {
            // Returns the backing field directly. It stays null until a colour is assigned or
            // InitializeDefaultColorIfNull runs with devices present.
            return this.colorInfo;
        }

        private void AddStairwellLoadAndAssign(bool useAlternateVoltage)
        {
            // Nothing is added while a paste is running, so pasted stations do not create extra
            // zones or fixtures.
            if (!ClipboardContext.Instance.IsPasteInProgress)
            {
                // Assumes the station's parent is an Area; the cast throws for any other parent.
                Area area = (Area)BelridorParent;
                // Skips creation when the area already has a switch leg whose first fixture is a
                // stairwell fixture. That leg must be either uncontrolled or controlled by a
                // device that is not a stairwell fixture device, so such a leg is reused instead
                // of duplicated.
                if (!area.GetSwitchLegs().Any(swl => swl.ChildFixtureAssignments[0].AssignedFixture.IsStairwellFixture && (swl.ZonableControllerAssignedTo == null || !((DomainDeviceBase)swl.ZonableControllerAssignedTo.BelridorParent).IsStairwellFixtureDevice)))
                {
                    Zone zone = area.AddNewZone();
                    // Every auto-created stairwell load gets its own new zone and switch leg.
                    SwitchLeg switchLeg = area.AddNewSwitchLegAndAssign(zone);

                    Project project = Project.Fetch();
                    // Reuses the first stairwell fixture already in the project, so several
                    // stairwell controls share one fixture type.
                    Fixture fixture = project.ObservableFixtures.FirstOrDefault(fxt => fxt.IsStairwellFixture);
                    if (fixture == null)
                    {
                        fixture = project.AddNewBelridorFixture(project.GetDefaultNewFixtureName(string.Empty));
                        // The alternate voltage is applied only to a newly created fixture; a
                        // reused fixture keeps its voltage.
                        if (useAlternateVoltage)
                        {
                            fixture.Voltage = project.AlternateVoltage;
                        }
                    }

                    // Assigns the fixture to the new leg's first fixture assignment through
                    // SetProperty.
                    switchLeg.ChildFixtureAssignments[0].SetProperty("AssignedFixture", fixture);
                }
            }
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, ModelInfo modelInfo)
        {
            // Defaults to normal automatic link assignment.
            return AddNewChildInternal(childObjectType, modelInfo, false);
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, ModelInfo modelInfo, bool overrideAutoLinkAssignment)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                // With the override set, the device is added without automatic link assignment;
                // everything after this line is the same for both paths.
                ControlStationDevice controlStationDevice = overrideAutoLinkAssignment ?
                     ChildControlStationDevices.AddNewAndNoAutoLinkAssignment(modelInfo) : ChildControlStationDevices.AddNew(modelInfo);
                // Stairwell controls get a stairwell load instead of a template and drawing
                // update. The alternate voltage is requested when the model does not support the
                // project's most common voltage.
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellControl)
                {
                    AddStairwellLoadAndAssign(!modelInfo.VoltageTypeList.Contains(Project.Fetch().MostCommonVoltage));
                }
                else
                {
                    // Order matters. The template is applied before the drawing update, and the
                    // colour is recomputed only after the device is in the collection, so the
                    // intersection includes the new device's colours.
                    AssignTemplate(modelInfo, controlStationDevice);
                    AddOrUpdateGraphicalItem(controlStationDevice);
                    SetUnoccupiedLevelIfQSGAndAfterHours(modelInfo);
                }
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                return controlStationDevice;
            }

            // Any type outside the allowed control station device types fails here without
            // changing the station.
            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());
        }


        /// <summary>
        /// Applies no template and makes no drawing update, even for ordinary devices. Only the
        /// stairwell load, the unoccupied level, the default option, colour and fonts are handled.
        /// </summary>
        internal DomainObjectBase AddNewChildInternalWithoutTemplate(ObjectType childObjectType, ModelInfo modelInfo)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                ControlStationDevice controlStationDevice = ChildControlStationDevices.AddNew(modelInfo);
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellControl)
                {
                    AddStairwellLoadAndAssign(!modelInfo.VoltageTypeList.Contains(Project.Fetch().MostCommonVoltage));
                }
                SetUnoccupiedLevelIfQSGAndAfterHours(modelInfo);
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                return controlStationDevice;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());
        }

        internal ControlStationDevice AddNewChildInternal(ObjectType childObjectType, DeviceTemplateReadOnly template)
        {
            return AddNewChildInternal(childObjectType, template, null);
        }

        internal ControlStationDevice AddNewChildInternal(ObjectType childObjectType, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                // The model is taken from the template, so the template decides which device type
                // is created.
                ModelInfo modelInfo = template.GetProperty<ModelInfo>(Parameter.ModelInfo);
                ControlStationDevice controlStationDevice = ChildControlStationDevices.AddNew(modelInfo);
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellControl)
                {
                    // A stairwell control gets a load as in the other overloads, and the template
                    // is then not used.
                    AddStairwellLoadAndAssign(!modelInfo.VoltageTypeList.Contains(Project.Fetch().MostCommonVoltage));
                }
                else
                {
                    if (graphicalObject != null)
                    {
                        // A supplied graphical object is attached to the station, and the separate
                        // drawing update is then skipped.
                        AssignGraphicalObject(graphicalObject);
                    }
                    AddAvailableOptionsFromTemplate(controlStationDevice, template);
                    // The template is first applied as given. AssignUpdatedTemplate then applies a
                    // variant that carries the station's own colour and mounting choices, so those
                    // win.
                    template.AssignTemplateUser(controlStationDevice);
                    AssignUpdatedTemplate(controlStationDevice, template);
                    if (graphicalObject == null)
                    {
                        AddOrUpdateGraphicalItem(controlStationDevice);
                    }
                    SetUnoccupiedLevelIfQSGAndAfterHours(modelInfo);
                }
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                return controlStationDevice;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());
        }

        /// <summary>
        /// Acts only for QSG device types and changes the parent area's occupancy group, not the
        /// device.
        /// </summary>
        private void SetUnoccupiedLevelIfQSGAndAfterHours(ModelInfo modelInfo)
        {
            if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsQsg())
            {
                Area area = this.BelridorParent as Area;
                if (area.OccupancyGroupAssignedTo != null && area.OccupancyGroupAssignedTo.AfterHoursTimeout > 0 && area.OccupancyGroupAssignedTo.UnoccupiedLevel == OffSceneValue)
                {
                    area.OccupancyGroupAssignedTo.UnoccupiedLevel = 0;
                }

            }
        }


        /// <summary>
        /// Gives a new device the options its template requires (replacement key, keypad back box,
        /// third-party switch), where its model offers them. It runs before the template is
        /// assigned, so adding an option does not move the device to another template.
        /// </summary>
        private void AddAvailableOptionsFromTemplate(ControlStationDevice controlStationDevice, DeviceTemplateReadOnly template)
        {
            var requiredOptions = new (string Parameter, AvailableOptionalModelType OptionType)[]
            {
                (Parameter.RequiresReplacementKey, AvailableOptionalModelType.ReplacementKey),
                (Parameter.RequiresBackBox, AvailableOptionalModelType.KeypadBackBox),
                (Parameter.RequiresThirdPartySwitch, AvailableOptionalModelType.ThirdPartySwitch),
            };
            foreach (var (parameter, optionType) in requiredOptions)
            {
                uint? optionModelInfoId = controlStationDevice.GetAvailableOptionModelInfoId(optionType);
                if (template.GetProperty<bool?>(parameter) == true && optionModelInfoId.HasValue && !controlStationDevice.ContainAvailableOption(optionType))
                {
                    controlStationDevice.AddNewAvailableOption(ModelInfoController.GetController().GetModelInfo(optionModelInfoId.Value));
                }
            }
        }

        private void AssignUpdatedTemplate(ControlStationDevice device, DeviceTemplateReadOnly template)
        {
            // Starts from the given template's parameters and replaces colour, pedestal and
            // cord-mount with the station's current values. The factory then returns the matching
            // template.
            ITemplateParameters templateParameters = template.GetParameters();
            templateParameters.SetProperty(Parameter.ColorInfo, this.ColorInfo);
            templateParameters.SetProperty(Parameter.UsePicoPedestal, this.UsePicoPedestal);
            templateParameters.SetProperty(Parameter.UsePicoCordMount, this.UsePicoCordMount);

            DeviceTemplateFactory.Instance.GetTemplate(templateParameters).AssignTemplateUser(device);
        }

        internal ControlStationDevice AddNewChildInternal(ObjectType childObjectType, string name, DeviceTemplateReadOnly template)
        {
            return AddNewChildInternal(childObjectType, name, template, null);
        }

        /// <summary>
        /// Same as the unnamed template overload but gives the new device a name, and it does not
        /// adjust the occupancy unoccupied level.
        /// </summary>
        internal ControlStationDevice AddNewChildInternal(ObjectType childObjectType, string name, DeviceTemplateReadOnly template, GraphicalDomainObjectBase graphicalObject)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                ModelInfo modelInfo = template.GetProperty<ModelInfo>(Parameter.ModelInfo);
                ControlStationDevice controlStationDevice = ChildControlStationDevices.AddNew(name, modelInfo);
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellControl)
                {
                    AddStairwellLoadAndAssign(!modelInfo.VoltageTypeList.Contains(Project.Fetch().MostCommonVoltage));
                }
                else
                {
                    if (graphicalObject != null)
                    {
                        AssignGraphicalObject(graphicalObject);
                    }
                    AddAvailableOptionsFromTemplate(controlStationDevice, template);
                    template.AssignTemplateUser(controlStationDevice);
                    AssignUpdatedTemplate(controlStationDevice, template);
                    if (graphicalObject == null)
                    {
                        AddOrUpdateGraphicalItem(controlStationDevice);
                    }
                }
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                return controlStationDevice;

            }
            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());

        }

        /// <summary>
        /// Thermostats skip the stairwell check and always take the template path. The control type
        /// is passed on to device creation.
        /// </summary>
        internal ControlStationDevice AddNewPalladiomThermostatInternal(ObjectType childObjectType, string name, DeviceTemplateReadOnly template, PalladiomThermostatControlType controlType)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                ModelInfo modelInfo = template.GetProperty<ModelInfo>(Parameter.ModelInfo);
                ControlStationDevice controlStationDevice = ChildControlStationDevices.AddNew(name, modelInfo, controlType);

                AddAvailableOptionsFromTemplate(controlStationDevice, template);
                template.AssignTemplateUser(controlStationDevice);
                AssignUpdatedTemplate(controlStationDevice, template);
                // Always updates the drawing, since this method accepts no graphical object.
                AddOrUpdateGraphicalItem(controlStationDevice);
                
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                
                return controlStationDevice;

            }
            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());

        }

        /// <summary>
        /// this method is used to assign ControlStationDevice template to other controlstationdevices.
        /// </summary>
        /// <param name="modelInfo"></param>
        /// <param name="device"></param>
        public void AssignDeviceTemplateWithNoAssociateTemplate(ModelInfo modelInfo, ControlStationDevice device)
        {
            // Uses the model's default template parameters, not an existing template, so the
            // result is the same as for a newly added device.
            this.AssignTemplate(modelInfo, device);
        }

        private void AssignTemplate(ModelInfo modelInfo, IDeviceTemplateUser templateUser)
        {
            // Does nothing when the product type does not support device templates or when no
            // model is given.
            if (GulliverConfiguration.Instance.ProductType.IsDeviceTemplateSupported() && modelInfo != null)
            {
                // Dim pilot devices are flagged so the parameters factory can return parameters
                // specific to them.
                bool isDimPilot = modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.DimPilot;
                DeviceTemplateParameters templateParameters = Singleton<DeviceTemplateParametersFactory>.Instance.GetParameters(modelInfo, isDimPilot);

                // The template user must be a ControlStationDevice. Colour and pedestal come from
                // per-device helpers, while cord mount is read from the device's parent station.
                templateParameters.SetProperty(Parameter.ColorInfo, GetColorInfoForUpdatedTemplate((ControlStationDevice)templateUser));
                templateParameters.SetProperty(Parameter.UsePicoPedestal, UsePicoPedestalForUpdatedTemplate((ControlStationDevice)templateUser));
                templateParameters.SetProperty(Parameter.UsePicoCordMount, ((ControlStation)((ControlStationDevice)templateUser).BelridorParent).UsePicoCordMount);


                DeviceTemplateFactory.Instance.GetTemplate(templateParameters).AssignTemplateUser(templateUser);
            }
        }

        /// <summary>
        /// Registers the whole station, not a single device, with the parent area's drawing.
        /// </summary>
        internal override void AddGraphicalItem()
        {
            ((Area)this.BelridorParent).AddGraphicalControlStation(this);
        }

        private void AddOrUpdateGraphicalItem(ControlStationDevice deviceAdded, bool isDeviceAdded = true)
        {
            // A new graphical item is made only for an added device when NeedsGraphicalItem allows
            // it. Otherwise an existing drawing is updated, provided the station still has
            // devices.
            if (isDeviceAdded && NeedsGraphicalItem())
            {
                ((Area)this.BelridorParent).AddGraphicalControlStation(this);
            }
            else if (this.DefaultAssignedGraphicalObject != null && ObservableControlStationDevices.Any())
            {
                ((GraphicalControlStation)this.DefaultAssignedGraphicalObject).UpdateDrawingData(deviceAdded, isDeviceAdded);

                // Cross-sheet references are refreshed only after an addition, not after a
                // removal.
                if (isDeviceAdded)
                {
                    this.DefaultAssignedGraphicalObject.UpdateAllCrossSheetReferences();
                }
            }
        }

        /// <summary>
        /// True only when the station has no graphical object yet, its parent is an Area, and every
        /// device has a model. The area must also be a warehouse area or have a drawing object that
        /// differs from the station's DefaultParentFloor.
        /// </summary>
        private bool NeedsGraphicalItem()
        {
            Area area = this.BelridorParent as Area;
            if (this.DefaultAssignedGraphicalObject == null && area != null)
            {

                if (area.IsWarehouseArea || (area.DefaultAssignedGraphicalObject != null && this.DefaultParentFloor != area.DefaultAssignedGraphicalObject)
                    )
                {
                    return ObservableControlStationDevices.All(csd => csd.ModelInfo != null);
                }
            }

            return false;
        }

        /// <summary>
        /// Named variant of the model-based add. It applies the template and drawing update but
        /// does not adjust the occupancy unoccupied level.
        /// </summary>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name, ModelInfo modelInfo)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                ControlStationDevice controlStationDevice = ChildControlStationDevices.AddNew(name, modelInfo);
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellControl)
                {
                    AddStairwellLoadAndAssign(!modelInfo.VoltageTypeList.Contains(Project.Fetch().MostCommonVoltage));
                }
                else
                {
                    AssignTemplate(modelInfo, controlStationDevice);
                    AddOrUpdateGraphicalItem(controlStationDevice);
                }
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                return controlStationDevice;
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());
        }


        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, ModelInfo modelInfo)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                // Inserts at the given index in the device collection instead of appending, so the
                // device's position among the existing devices is set by the caller.
                ControlStationDevice controlStationDevice = ChildControlStationDevices.InsertNew(index, modelInfo);
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellControl)
                {
                    AddStairwellLoadAndAssign(!modelInfo.VoltageTypeList.Contains(Project.Fetch().MostCommonVoltage));
                }
                else
                {
                    AssignTemplate(modelInfo, controlStationDevice);
                    AddOrUpdateGraphicalItem(controlStationDevice);
                }
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                return controlStationDevice;
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());
        }

        /// <summary>
        /// The colours that every device of the station offers (for PICO international wall plates
        /// the faceplate model's), as UpdateControlStationColorInfo works them out; none without devices.
        /// </summary>
        public IList<ColorInfo> GetAvailableColors()
        {
            if (ObservableControlStationDevices.Count == 0)
            {
                return new List<ColorInfo>();
            }
            if (IsPicoInternationalWallPlates && !GulliverConfiguration.Instance.ProductType.IsFaceplateSystemSupportedFromColorGroup())
            {
                return FaceplateModelInfo.AvailableColors;
            }
            IEnumerable<ColorInfo> commonColors = ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.AvailableColors;
            foreach (ControlStationDevice device in ObservableControlStationDevices.Skip(1))
            {
                commonColors = device.ModelInfo.ControlStationDeviceInfo.AvailableColors.Intersect(commonColors);
            }
            return commonColors.ToList();
        }

        /// <summary>
        /// Requires at least one device, because the first device's colours seed the intersection.
        /// </summary>
        private void UpdateControlStationColorInfo()
        {
            IList<ColorInfo> commonColors;
            // For PICO international wall plates, unless the product takes faceplate systems from
            // the colour group, the faceplate model's colours are used. Each loop pass then
            // intersects that list with itself, so it does not change.
            if (IsPicoInternationalWallPlates && !GulliverConfiguration.Instance.ProductType.IsFaceplateSystemSupportedFromColorGroup())
            {
                commonColors = FaceplateModelInfo.AvailableColors;
            }
            else
            {
                commonColors = this.ObservableControlStationDevices[0].ModelInfo.ControlStationDeviceInfo.AvailableColors;
            }

            for (int i = 1; i < ObservableControlStationDevices.Count; i++)
            {
                IList<ColorInfo> currentDeviceColors;
                if (IsPicoInternationalWallPlates && !GulliverConfiguration.Instance.ProductType.IsFaceplateSystemSupportedFromColorGroup())
                {
                    currentDeviceColors = commonColors;
                }
                else
                {
                    currentDeviceColors = this.ObservableControlStationDevices[i].ModelInfo.ControlStationDeviceInfo.AvailableColors;
                }
                // Keeps only colours offered by every device so far. For example, {White, Ivory,
                // Black} and {White, Black} leave {White, Black}.
                commonColors = currentDeviceColors.Intersect(commonColors.AsEnumerable()).ToList();
            }

            // No shared colour, or no colour set yet, resets the station to the faceplate system's
            // default colour.
            if (commonColors.Count == 0 || this.ColorInfo == null)
            {
                this.ColorInfo = FaceplateSystemInfo.DefaultColor;
            }
            else
            {
                // An obsolete colour is kept even when it is no longer shared, so existing designs
                // are not recoloured automatically.
                if (!this.ColorInfo.IsObsolete)
                {
                    // A current colour missing from the shared set is replaced by the default. For
                    // example, Ivory is replaced when only {White, Black} remain.
                    if (!commonColors.Contains(this.ColorInfo))
                    {
                        this.ColorInfo = FaceplateSystemInfo.DefaultColor;
                    }
                }
            }
        }
    }
}
