/*
 * Written for the build: the device templates' readers and writers (HardwareDeviceTemplate, KeypadDeviceTemplate,
 * PowerPanelDeviceTemplate, ...) name these columns through Parameter, whose piece in DeviceTemplateParameters.cs
 * lacks them. As there, each value is the same text as its field name.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static partial class Parameter
    {
        public static readonly string ColorInfoId = "ColorInfoId";
        public static readonly string HardwareModelSolutionId = "HardwareModelSolutionId";
        public static readonly string PowerPanelModelSolutionId = "PowerPanelModelSolutionId";
        public static readonly string PowerSupplyModelInfoId = "PowerSupplyModelInfoId";
        public static readonly string RequiresPicoPedestal = "RequiresPicoPedestal";
        public static readonly string RequiresTranslucentLid = "RequiresTranslucentLid";
        // named by 047's custom-device properties (the control station device's and the custom device's property names)
        public static readonly string CustomDeviceDescription = "CustomDeviceDescription";
        public static readonly string CustomDeviceModelNumber = "CustomDeviceModelNumber";
        public static readonly string Name = "Name";
    }
}
