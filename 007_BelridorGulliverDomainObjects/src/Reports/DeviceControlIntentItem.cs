/*
 * Describes one device row in the control intent report: model number, description, function text,
 * emergency flag and, for control station devices, the drawing block from BlockNameGenerator.
 * Constructors for control station devices, enclosure devices and bare interface models fill
 * different subsets of these. The function text comes from the stand-alone template info on the
 * device's button groups. Equals and GetHashCode compare rows by content rather than identity, and
 * count the emergency flag only for riser items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.Reports;

public class DeviceControlIntentItem : IControlIntentItem
{
    /// <summary>
    /// Set only by the enclosure device constructor. It takes part in Equals and GetHashCode, so
    /// rows that differ only in this flag stay distinct.
    /// </summary>
    private bool showOblaniaWiring;

    private string function = string.Empty;

    #region Public Properties

    public string ModelNumber { get; private set; }

    public string Description { get; private set; }

    public ReportBlockInfo BlockInfo { get; private set; }

    public string Function
    {
        get
        {
            return this.function;
        }
        private set
        {
            // Null is stored as an empty string, so the concatenations and comparisons below never
            // meet null.
            this.function = value == null ? string.Empty : value;
        }
    }

    public bool IsEmergency { get; private set; }

    /// <summary>
    /// Added Getters and setters, so that there is a way to check whether the devices being queried is in a riser or not
    /// </summary>
    public bool IsItemForRiser { get; set; }

    #endregion

    public DeviceControlIntentItem(ControlStationDevice controlStationDevice)
    {
        SetModelNumberAndDescription(controlStationDevice);

        // Switch leg controllers get no block unless they are momentary switches, which leaves
        // BlockInfo null.
        if (controlStationDevice.ModelInfo.FamilyCategoryInfoList[0].FamilyType != InfoObjects.ModelInfo.FamilyType.SwitchLegController ||
            controlStationDevice.ModelInfo.ControlStationDeviceInfo.IsMomentarySwitch)
        {
            BlockInfo = BlockNameGenerator.Instance.GetDXFBlockName(controlStationDevice);
        }

        IsEmergency = controlStationDevice.CanSetAsEmergency() && controlStationDevice.IsEmergencyController;

        PopulateControlStationDeviceFunction(controlStationDevice);
    }

    public DeviceControlIntentItem(EnclosureDevice enclosureDevice)
    {
        Description = enclosureDevice.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);

        SetModelNumberAndDescription(enclosureDevice);
        IsEmergency = enclosureDevice.CanSetAsEmergency() && enclosureDevice.IsEmergencyController;

        PopulateEnclosureDeviceFunction(enclosureDevice);

        // Runs last because it reads ModelNumber, which SetModelNumberAndDescription must already
        // have set.
        this.showOblaniaWiring = ReportUtilities.ShowOblaniaWiring(ModelNumber, enclosureDevice);
    }

    /// <summary>
    /// Interface models get only a model number and description; Function stays empty and
    /// IsEmergency stays false.
    /// </summary>
    public DeviceControlIntentItem(Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo interfaceModelInfo)
    {
        ModelNumber = interfaceModelInfo.GetFullBelridorModelNumber();
        Description = interfaceModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);
    }

    #region Control Station Device Specific Methods

    /// <summary>
    /// We need to read the buttongroupinfo or standAloneQSTemplateButtonGroupInfo
    /// to get the function for the device.
    /// </summary>
    /// <param name="controlStationDevice"></param>
    private void PopulateControlStationDeviceFunction(ControlStationDevice controlStationDevice)
    {
        // The first group's template description becomes the function. A 4-button Pico with a
        // described second group adds that description after a comma, e.g. "A, B".
        var buttonGroups = controlStationDevice.GetChildButtonGroups();
        if (buttonGroups.Count > 0 && buttonGroups[0].StandAloneQSTemplateButtonGroupInfo != null)
        {
            this.Function = buttonGroups[0].StandAloneQSTemplateButtonGroupInfo.GetDescription(ReportUtilities.ReportCultureInfo);
        }
        // Added 4 button pico logic
        if (controlStationDevice.ModelInfo.Is4ButtonPico && buttonGroups.Count > 1 && buttonGroups[1].StandAloneQSTemplateButtonGroupInfo != null)
        {
            this.Function = $"{this.Function}, {buttonGroups[1].StandAloneQSTemplateButtonGroupInfo.GetDescription(ReportUtilities.ReportCultureInfo)}";
        }
        // QSG reports
        if (controlStationDevice.DeviceClassType.IsDeviceClassForQSG())
        {
            //  Reinitialize the function to empty string

            this.Function = string.Empty;

            // We need to find the toggle info which are of type "Toggle"(ToggleTap and Toggle)
            // and we would need to use the getbuttongroups method to get button group this is so because for QSG8 we need 
            // to be able to differentiate the fan speed(FanSpeedToggleTap) which we are excluding here since it is not a Tap


            List<Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo> toggleInfo =
                buttonGroups.Where(button => button.LogicalButtonTypes == InfoObjects.ModelInfo.LogicalButtonTypes.Tap &&
                button.GetAllowableStandAloneQSTemplateInfos().Any()).Select(bg => bg.StandAloneQSTemplateButtonGroupInfo).ToList();



            // Adds the description of toggle i for each shade group index, then adds the last
            // toggle again. With toggles A, B, C and two shade groups the result is "A, B, C";
            // with no shade groups it is just "C". toggleInfo must have at least ShadeGroupCount
            // entries, or the indexing throws.
            if (toggleInfo.Any())
            {
                // Loop through the shade group to populate the function
                for (int i = 0; i < ((ControlStation)controlStationDevice.BelridorParent).ShadeGroupCount; i++)
                {
                    if (string.IsNullOrWhiteSpace(this.Function))
                    {
                        this.Function = toggleInfo[i].GetDescription(ReportUtilities.ReportCultureInfo);
                    }
                    else
                    {
                        this.Function = string.Format("{0}, {1}", this.Function, toggleInfo[i].GetDescription(ReportUtilities.ReportCultureInfo));
                    }
                }

                if (string.IsNullOrWhiteSpace(this.Function))
                {
                    this.Function = toggleInfo.Last().GetDescription(ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    this.Function = string.Format("{0}, {1}", this.Function, toggleInfo.Last().GetDescription(ReportUtilities.ReportCultureInfo));
                }
            }
        }
    }

    #endregion

    #region EnclosureDevice Specific Methods

    /// <summary>
    /// Enclosure devices use only the first button group's template description; without one,
    /// Function stays empty.
    /// </summary>
    private void PopulateEnclosureDeviceFunction(EnclosureDevice enclosureDevice)
    {
        var buttonGroups = enclosureDevice.GetChildButtonGroups();
        if (buttonGroups.Count > 0 && buttonGroups[0].StandAloneQSTemplateButtonGroupInfo != null)
        {
            this.Function = buttonGroups[0].StandAloneQSTemplateButtonGroupInfo.GetDescription(ReportUtilities.ReportCultureInfo);
        }
    }

    #endregion

    #region General Methods

    private void SetModelNumberAndDescription(ControlStationDevice controlStationDevice)
    {
        (string modelNumber, string modelDes) = ReportUtilities.FillModelNumberAndDescriptionForControlStationDevice(controlStationDevice, false);

        ModelNumber = modelNumber;
        Description = modelDes;
    }

    /// <summary>
    /// PowPak fixture controllers drop everything from the first '/' onward. MyRoom power supplies
    /// with options append the first option only: model "A" and option "B" give "A + B", and the
    /// option's description goes on a new line.
    /// </summary>
    private void SetModelNumberAndDescription(EnclosureDevice enclosureDevice)
    {
        ModelNumber = enclosureDevice.ModelInfo.GetFullBelridorModelNumber();
        Description = enclosureDevice.ModelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo);

        if (enclosureDevice.IsPowPakFixtureControllerDevice)
        {
            ModelNumber = enclosureDevice.ModelInfo.GetFullBelridorModelNumber().Split('/').First();
        }
        else if (enclosureDevice.EnclosureDeviceType.IsMyRoomPowerSupply() && enclosureDevice.ChildAvailableOptions.Any())
        {
            var modelInfo = enclosureDevice.ChildAvailableOptions.First().AvailableOptionalModelInfo;

            ModelNumber = string.Join(" + ", [ModelNumber, modelInfo.BelridorModelNumberBase]);
            Description = string.Join("\n", [Description, modelInfo.GetModelInfoDescription(ReportUtilities.ReportCultureInfo)]);
        }
    }

    #endregion

    /// <summary>
    /// Rows match on model number, description, function and the wiring flag. IsEmergency is
    /// compared only when this item is marked for a riser.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is DeviceControlIntentItem deviceControlIntentItem)
        {
            if ((deviceControlIntentItem.ModelNumber == this.ModelNumber && deviceControlIntentItem.Description == this.Description
                && deviceControlIntentItem.Function == this.Function) && (!IsItemForRiser
                || deviceControlIntentItem.IsEmergency == IsEmergency) && this.showOblaniaWiring == deviceControlIntentItem.showOblaniaWiring)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds one string from the same fields, adding the emergency flag only
    /// for riser items, then hashes that string. Bool values append as "True" or "False".
    /// </summary>
    public override int GetHashCode()
    {
        string hashString = ModelNumber + Description + Function + this.showOblaniaWiring;

        if (IsItemForRiser)
        {
            hashString += IsEmergency;
        }

        return hashString.GetHashCode();
    }

    /// <summary>
    /// Lists only model number and description, e.g. "ModelNumber: A, Description: B".
    /// </summary>
    public override string ToString()
    {
        StringBuilder retVal = new StringBuilder();
        retVal.Append("ModelNumber: " + this.ModelNumber);
        retVal.Append(", Description: " + this.Description);

        return retVal.ToString();
    }
}
