/*
 * A piece of ControlStation, written here: the two indexed overloads of AddNewChildInternal that
 * AddNewControlStationChildCommand calls (index with a name, index with a template). Each does what its
 * unindexed sibling in ControlStation.Constants.cs does, inserting the device at the index (InsertNew)
 * instead of appending it, as the indexed model overload there does.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class ControlStation
    {
        /// <summary>
        /// Inserts a new device at index into the child device list, configured from modelInfo and
        /// given the name through InsertNew, and returns it. Any object type outside
        /// AvailableControlStationDeviceTypes throws instead, so nothing is inserted.
        /// </summary>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name, ModelInfo modelInfo)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                ControlStationDevice controlStationDevice = ChildControlStationDevices.InsertNew(index, name, modelInfo);
                // A stairwell control skips template and graphical item updates. Instead the
                // station adds a stairwell load, passing true when the model's voltage list lacks
                // the project's most common voltage and false when it contains it.
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellControl)
                {
                    AddStairwellLoadAndAssign(!modelInfo.VoltageTypeList.Contains(Project.Fetch().MostCommonVoltage));
                }
                else
                {
                    AssignTemplate(modelInfo, controlStationDevice);
                    AddOrUpdateGraphicalItem(controlStationDevice);
                }
                // Both branches end with these three steps, so a stairwell device also gets its
                // default option, the station colour update and its font settings.
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                return controlStationDevice;
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());
        }

        /// <summary>
        /// This works like the overload above, with three differences. The model comes from the
        /// template's ModelInfo parameter, and InsertNew gets no name. A non-stairwell device is
        /// configured from the template, and only this path sets the unoccupied level.
        /// </summary>
        internal ControlStationDevice AddNewChildInternal(ObjectType childObjectType, int index, DeviceTemplateReadOnly template)
        {
            if (ControlStationDevice.AvailableControlStationDeviceTypes.Contains(childObjectType))
            {
                ModelInfo modelInfo = template.GetProperty<ModelInfo>(Parameter.ModelInfo);
                ControlStationDevice controlStationDevice = ChildControlStationDevices.InsertNew(index, modelInfo);
                if (modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellControl)
                {
                    AddStairwellLoadAndAssign(!modelInfo.VoltageTypeList.Contains(Project.Fetch().MostCommonVoltage));
                }
                else
                {
                    // The steps run in this order: the template's options are added, the device
                    // becomes a template user, and the updated template is assigned. Only then are
                    // the graphical item and the unoccupied level set.
                    AddAvailableOptionsFromTemplate(controlStationDevice, template);
                    template.AssignTemplateUser(controlStationDevice);
                    AssignUpdatedTemplate(controlStationDevice, template);
                    AddOrUpdateGraphicalItem(controlStationDevice);
                    SetUnoccupiedLevelIfQSGAndAfterHours(modelInfo);
                }
                controlStationDevice.AddDefaultAvailableOption();
                UpdateControlStationColorInfo();
                controlStationDevice.SetFontSizeAndFontType();
                return controlStationDevice;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.CannotAddChildDeviceType, typeof(ControlStation).ToString());
        }
    }
}
