/*
 * Validates that the devices on one faceplate (control station) fit within its gang limit, both
 * before a command runs and before a property changes. The command overload resolves the station,
 * collects the ModelInfo of every device the command would bring in, sums their gangs and compares
 * the station's BoxSize plus that sum with a per-device maximum from CalculateMaximumGangSize. It
 * also adjusts the count when the station holds a single slider device. It checks a slider's model
 * change separately. The property overload rechecks only IsViertiKeypad devices when the color
 * changes. Several helpers overwrite the shared errorMessageStringKey field while computing
 * limits, so whichever assignment runs last picks the message reported for a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.FeatureFlagServiceProvider;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A business rule container that checks to ensure that we do not add more than the 
    /// allowed max number of ControlStationDevices per a physical Control Station.
    /// </summary>
    internal class MaxNumOfGangsPerControlStation : Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationBusinessRuleBase
    {

        /// <summary>
        /// Numeric resource id that GetMaximumGangSizeForVierti casts to I18NStringKey and installs
        /// as the default error key for every IsViertiKeypad limit lookup.
        /// </summary>
        private const int unableToGangFaceplate = 37333;



        /// <summary>
        /// The size of a ControlStationDevice which occupies a single gang in a faceplate box.
        /// </summary>
        private const uint GangSizeOne = 1;

        /// <summary>
        /// Constructor for this BR.
        /// </summary>
        /// <param name="domainObjectType">The type of object that owns this rule.</param>
        /// <param name="commandType">The type of command that this rule applies to.</param>
        /// <param name="errorMessageStringKey">The resource string key associated with the error message string;
        /// indicating that we have exceeded the maximum number of gangs for a control station (faceplate).</param>
        private MaxNumOfGangsPerControlStation(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors tag failures with the same error code, so callers can tell this
            // rule's rejections apart from the error code whichever message key ends up chosen.
            this.businessRulesErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.HighestNumOfGangsPerFaceplate;
        }


        /// <summary>
        /// Constructor for this BR.
        /// </summary>
        /// <param name="domainObjectType">The type of object that owns this rule.</param>
        /// <param name="propertyName">The name of property that owns this rule.</param>
        /// <param name="errorMessageStringKey">The resource string key associated with the error message string;
        /// indicating that we have exceeded the maximum number of gangs for a control station (faceplate).</param>
        private MaxNumOfGangsPerControlStation(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Same error code as the command-based constructor; this variant binds the rule to a
            // property name, which routes validation to the property overload of ValidateRule.
            this.businessRulesErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.HighestNumOfGangsPerFaceplate;
        }


        /// <summary>
        /// Creates a new instance of this BR.
        /// </summary>
        /// <param name="domainObjectType">The type of object that owns this rule.</param>
        /// <param name="commandType">The type of command that this rule applies to.</param>
        /// <param name="errorMessageStringKey">The resource string key associated with the error message string;
        /// indicating that we have exceeded the maximum number of gangs for a control station (faceplate).</param>
        /// <returns>A new instance of this rule.</returns>
        public static MaxNumOfGangsPerControlStation Create(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            // The constructors are private, so these factories are the only way to build the rule.
            return new MaxNumOfGangsPerControlStation(domainObjectType, commandType, errorMessageStringKey);
        }


        /// <summary>
        /// Creates a new instance of this BR.
        /// </summary>
        /// <param name="domainObjectType">The type of object that owns this rule.</param>
        /// <param name="propertyName">The name of the property this rule applies to.</param>
        /// <param name="errorMessageStringKey">The resource string key associated with the error message string;
        /// indicating that we have exceeded the maximum number of gangs for a control station (faceplate).</param>
        /// <returns>A new instance of this rule.</returns>
        public static MaxNumOfGangsPerControlStation Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            // Property-based instances also expose PropertyName, which GetMaximumGangSizeForVierti
            // reads to choose between two wordings of the stainless error.
            return new MaxNumOfGangsPerControlStation(domainObjectType, propertyName, errorMessageStringKey);
        }


        /// <summary>
        /// Checks to see if the BR is still valid once the command is completed.
        /// </summary>
        /// <param name="command">The command that will be executed.</param>
        /// <param name="target">The object that owns this rule.
        /// If this object is a control station and the total # of
        /// ControlStation Devices exceeds the supported maximum we'll return false.</param>
        /// <returns>True if the BR is still valid, otherwise false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // A graphical wrapper is unwrapped to its domain station; any other target that is not
            // a ControlStation leaves this null and falls through to the slider branch or the
            // final true.
            ControlStation controlStation = null;
            if (target is GraphicalControlStation)
            {
                controlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
            }
            else
            {
                controlStation = target as ControlStation;
            }

            if (controlStation != null)
            {
                // Moving a device to another position under the station it already belongs to
                // leaves the gang total unchanged, so the move is accepted without counting.
                if (command is MoveChildCommand && ((MoveChildCommand)command).Child.BelridorParent.Equals(controlStation))
                {
                    return true;
                }

                if (command is MoveBeforeOrAfterChildCommand && ((MoveBeforeOrAfterChildCommand)command).Child.BelridorParent.Equals(controlStation))
                {
                    return true;
                }

                //Get the BoxSize (AKA number of gang slots available in the physical faceplate)
                uint boxSize = controlStation.BoxSize;

                // Holds every model the command would add to the station; commands of any other
                // type leave it empty, the loop below never runs and the rule passes.
                List<ModelInfo> modelInfoList = new List<ModelInfo>();
                if (command is AddNewControlStationChildCommand)
                {
                    modelInfoList.Add(((AddNewControlStationChildCommand)command).ModelInfo);
                }
                else if (command is AddNewDeviceCommand)
                {
                    modelInfoList.Add(((AddNewDeviceCommand)command).Template.ModelInfo);
                }
                else if (command is MoveChildCommand)
                {
                    ControlStationDevice controlStationDevice = ((MoveChildCommand)command).Child as ControlStationDevice;
                    if (controlStationDevice != null)
                    {
                        modelInfoList.Add(controlStationDevice.ModelInfo);
                    }
                }
                else if (command is MoveBeforeOrAfterChildCommand)
                {
                    ControlStationDevice controlStationDevice = ((MoveBeforeOrAfterChildCommand)command).Child as ControlStationDevice;
                    if (controlStationDevice != null)
                    {
                        modelInfoList.Add(controlStationDevice.ModelInfo);
                    }
                }
                else if (command is GangGraphicalControlStationCommand)
                {
                    // Ganging merges whole stations, so every device on every selected station is
                    // counted, not just one new device.
                    var csds = ((GangGraphicalControlStationCommand)command).GraphicalControlStations.
                        Select(gcs => gcs.AssociatedDomainObject).SelectMany(cs => cs.ObservableControlStationDevices).Select(csd => csd.ModelInfo);
                    modelInfoList.AddRange(csds);
                }
                //JIRA SPANS-40598 - Need to add all the MIs that will be in the command
                uint maxGangRequired = (uint)modelInfoList
                    .Where(modelInfo =>
                    modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.UltraFlatAIM)
                    .Sum(modelInfo => modelInfo.ControlStationDeviceInfo.NumberOfGangs);
                // Each incoming model carries its own limit, and the combined requirement must fit
                // every one of them; the first model whose limit is exceeded rejects the whole
                // command.
                foreach (ModelInfo modelInfo in modelInfoList)
                {
                    boxSize = controlStation.BoxSize;

                    // For IsViertiKeypad faceplates this call also resets errorMessageStringKey,
                    // so the message override below must come after it to take effect.
                    uint maxGangSize = CalculateMaximumGangSize(modelInfo, controlStation);

                    // Check to see if Stratos controls are being added to Square Keypad.
                    // Allow one add for each command. Otherwise resulting in 3 gang faceplate with Keypad and Stratos modules which is an unsupported state. Story(Jira): SPANS-4053
                    if (maxGangRequired > 0 && (maxGangSize / maxGangRequired == 3))
                    {
                        errorMessageStringKey = StringKey.ControlStationLimitStratosKeypad_ErrMsg;
                    }

                    // IsViertiKeypad models are checked before the slider adjustment, so their
                    // limit is tested against the unadjusted BoxSize.
                    if (modelInfo.ControlStationDeviceInfo.IsViertiKeypad && boxSize + maxGangRequired > maxGangSize)
                    {
                        return false;
                    }

                    // A lone slider on the station changes its own footprint depending on what it
                    // is paired with, so the box count is recomputed for that pairing.
                    ControlStationDevice visorControl = controlStation.ObservableControlStationDevices.
                        FirstOrDefault(csd => csd.ModelInfo.ControlStationDeviceInfo.IsQSSlider);
                    if (visorControl != null && controlStation.ObservableControlStationDevices.Count == 1)
                    {
                        // Swaps the slider's standalone gangs for the paired size and subtracts
                        // the incoming device's gangs, because those are already in
                        // maxGangRequired. Example: BoxSize 2, slider 1 gang, paired size 3,
                        // incoming 1 gang gives 2 - 1 + 3 - 1 = 3, and the check below tests 3 + 1
                        // against the limit.
                        boxSize -= visorControl.NumberOfGangs;
                        boxSize += SliderDeviceInfo.Instance.GetNumberOfGangs(visorControl.ModelInfo, modelInfo)
                                    - modelInfo.ControlStationDeviceInfo.NumberOfGangs;

                    }

                    // Example: BoxSize 2, one incoming 2-gang device, limit 3 gives 4 > 3, so the
                    // command is rejected. A limit of 0 from CalculateMaximumGangSize rejects any
                    // station that is not empty or any nonzero requirement.
                    if (boxSize + maxGangRequired > maxGangSize)
                    {
                        return false;
                    }
                }


                return true;
            } // if controlStation != null
            else if (target is SliderControlStationDevice && command is ChangeModelInfoForDeviceCommand)
            {
                // This branch handles swapping a slider's model, which can grow or shrink the
                // faceplate without adding a device.
                SliderControlStationDevice oldVisorControl = (SliderControlStationDevice)target;
                ControlStation sib = oldVisorControl.BelridorParent as ControlStation;
                bool isValid = true;

                if (sib != null && sib.HasQSSliderDevice)
                {
                    ModelInfo newVisor = ((ChangeModelInfoForDeviceCommand)command).NewModelInfo;
                    ModelInfo oldVisor = oldVisorControl.ModelInfo;

                    // Projected box size after replacing the old slider's gangs with the new
                    // one's. Example: BoxSize 3, old slider 1 gang, new slider 2 gangs gives 4,
                    // which fails against a new maximum of 3.
                    uint spaceLeftInTheBox = sib.BoxSize + newVisor.ControlStationDeviceInfo.NumberOfGangs - oldVisor.ControlStationDeviceInfo.NumberOfGangs;
                    uint newVisorMaximumGangSize = newVisor.ControlStationDeviceInfo.MaximumGangsize;

                    if (spaceLeftInTheBox > newVisorMaximumGangSize)
                    {
                        this.errorMessageStringKey = StringKey.ControlStationLimitCanNotChangeToVisor_ErrMsg;
                        isValid = false;
                    }
                }

                return isValid;
            } // else if target is a visor device

            // Targets that are neither a station nor a slider under a model change are outside
            // this rule.
            return true;
        }


        /// <summary>
        /// Checks to see if the BR is still valid once the property value 
        /// on the target object is changed to the new proposed value.
        /// </summary>
        /// <param name="target">The object that owns this rule.
        /// If this object is a control station and the total # of ControlStation Devices, given the number of gangs they occupy,
        /// exceeds or decreases below the maximum number of gangs supported we'll return false.</param>
        /// <param name="propertyValue">The proposed New value for the propery specified in the constructor.</param>
        /// <returns>True if the BR is still valid, otherwise false.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Unlike the command overload, a target that is neither wrapper nor ControlStation
            // makes the direct cast throw InvalidCastException instead of passing.
            ControlStation controlStationTarget = null;
            GraphicalControlStation graphicalControlStation = target as GraphicalControlStation;
            if (graphicalControlStation != null)
            {
                controlStationTarget = graphicalControlStation.AssociatedDomainObject;
            }
            else
            {
                controlStationTarget = (ControlStation)target;
            }

            // Only a color change is checked, because finish decides the IsViertiKeypad limits;
            // any other property value passes.
            if (propertyValue is ColorInfo)
            {
                // Only IsViertiKeypad devices are considered; other devices on the station do not
                // count toward the sum below.
                List<ModelInfo> list = controlStationTarget.GetControlStationDevices()
                    .Select(csd => csd.ModelInfo)
                    .Where(mi => mi.ControlStationDeviceInfo.IsViertiKeypad)
                    .ToList();
                if (!list.Any())
                {
                    return true;
                }

                // Their combined gangs must fit under each device's limit for the proposed color.
                // Example: two 1-gang devices whose limit drops to 1 under the new color give 2 >
                // 1, so the change is rejected.
                uint maxGangRequired = (uint)list.Sum(modelInfo => modelInfo.ControlStationDeviceInfo.NumberOfGangs);
                foreach (ModelInfo modelInfo in list)
                {
                    uint maxGangSize = GetMaximumGangSizeForVierti(modelInfo, (ColorInfo)propertyValue);
                    if (maxGangRequired > maxGangSize)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A feature flag gates multi-gang metal faceplates. With the flag on and a stainless
        /// color, the model's own maximum applies; in every other case the device must stand alone
        /// in one gang.
        /// </summary>
        private uint MaximumGangVierti(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            if (Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagType.EnableVertiMetalGanging.IsFeatureFlagEnabled()
                 && IsMetalColor(colorInfo, modelInfo))
            {
                return modelInfo.ControlStationDeviceInfo.MaximumGangsize;
            }
            else
            {
                return GangSizeOne;
            }
        }

        /// <summary>
        /// Returns the gang ceiling one incoming model imposes on this station. Zero acts as
        /// "nothing fits", because the caller compares BoxSize plus required gangs against it.
        /// </summary>
        private uint CalculateMaximumGangSize(ModelInfo modelInfo, ControlStation controlStation)
        {
            FaceplateSystemInfo faceplateSystemInfo = modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo;

            // The null-conditional comparison keeps models without faceplate system info on the
            // generic path instead of throwing.
            if (faceplateSystemInfo?.FaceplateSystem.IsViertiKeypad() == true)
            {
                return GetMaximumGangSizeForVierti(modelInfo, controlStation.ColorInfo);
            }

            uint maxGangSize = 0;
            // On a station that already holds a slider, only an incoming slider yields a limit,
            // taken from the station's existing VISOR-family device. Any other incoming model
            // keeps 0. First throws InvalidOperationException if no VISOR-family device is
            // present.
            if (controlStation.HasQSSliderDevice)
            {
                //Get info of the visor device from database
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QSSlider)
                {
                    modelInfo = controlStation.ObservableControlStationDevices.Where(c => c.DeviceFamilyType == DeviceFamily.VISOR).First()
                                    .ModelInfo;
                    maxGangSize = modelInfo.ControlStationDeviceInfo.MaximumGangsize;
                }
            }
            else
            {
                // UltraFlatAIM models are also excluded from the required-gang sum in the caller,
                // and here they leave the limit at 0.
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.UltraFlatAIM)
                    maxGangSize = modelInfo.ControlStationDeviceInfo.MaximumGangsize;
            }

            //Workaround to handle no maximum gang size for StainlessSteel Finish RA2 Select KeyPads
            if (controlStation.ColorFinish == ColorFinish.StainlessSteel)
            {
                // Runs last, so a stainless station's color-group maximum replaces whatever the
                // branches above chose, including the slider and UltraFlatAIM zeros.
                maxGangSize = controlStation.FaceplateSystemInfoFromColorGroup.MaximumGangSize;
            }

            return maxGangSize;
        }

        private uint GetMaximumGangSizeForVierti(ModelInfo modelInfo, ColorInfo colorInfo)
        {
            FaceplateSystem faceplateSystem = modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem;
            uint maximumGangSize = modelInfo.ControlStationDeviceInfo.MaximumGangsize;
            // Installed before the column switch, so every return path below reports this key
            // unless the stainless two-column case replaces it.
            errorMessageStringKey = (I18NStringKey)unableToGangFaceplate;
            switch (faceplateSystem.GetNumberOfViertiColumns())
            {
                // Single-column models are held to the flag-and-metal rule only while the tall
                // one-column flag is off. With it on, the break falls through to the model's own
                // maximum.
                case 1:
                    if (!FeatureFlagServiceProvider.FeatureFlagType.VieartiKeypadTallOneColumn.IsFeatureFlagEnabled())
                    {
                        return MaximumGangVierti(modelInfo, colorInfo);
                    }
                    break;
                case 2:
                    // The tall two-column metal system cannot be ganged in a stainless color. The
                    // message wording depends on whether the rule guards the ColorInfo property or
                    // something else, and the limit becomes 1 gang.
                    if (faceplateSystem == FaceplateSystem.VieartiTallTwoColumnMetal && IsMetalColor(colorInfo, modelInfo))
                    {
                        errorMessageStringKey = (PropertyName != "ColorInfo") ? StringKey.SpecControllerStainlessColorNotAllowedGang_ErrMsg : StringKey.SpecControllerColorStainlessNotAllowedGang_ErrMsg;
                        return GangSizeOne;
                    }
                    // Other two-column models take their limit from a feature flag value, capped
                    // by the model's maximum.
                    return GetMaxGangSize(modelInfo, FeatureFlagServiceProvider.FeatureFlagType.VieartiTallMaxGangSize);
                default:
                    break;
            }
            return maximumGangSize;
        }
        /// <summary>
        /// Treats a missing color, or a color the model has no group for, as non-metal. Only a
        /// StainlessSteel finish counts as metal.
        /// </summary>
        private static bool IsMetalColor(ColorInfo colorInfo, ModelInfo modelInfo)
        {
            if (colorInfo != null)
            {
                ColorGroupInfo colorGroup = modelInfo.ControlStationDeviceInfo.GetColorGroupInfo(colorInfo);
                if (colorGroup == null)
                {
                    return false;
                }
                return colorGroup.FinishType == ColorFinish.StainlessSteel;
            }
            else
            {
                return false;
            }
        }

        private uint GetMaxGangSize(ModelInfo modelInfo, FeatureFlagServiceProvider.FeatureFlagType fft)
        {
            // A missing, unparsable or zero flag value leaves maxGang at 0, which falls back to a
            // single gang.
            uint.TryParse(fft.GetFeatureFlagValue().GetValues()?.FirstOrDefault(), out uint maxGang);
            if (maxGang == 0)
            {
                return GangSizeOne;
            }
            else if (maxGang > modelInfo.ControlStationDeviceInfo.MaximumGangsize)
            {
                return modelInfo.ControlStationDeviceInfo.MaximumGangsize;
            }
            else
            {
                return maxGang;
            }
        }
    } // MaxNumOfGangsPerControlStation
}
