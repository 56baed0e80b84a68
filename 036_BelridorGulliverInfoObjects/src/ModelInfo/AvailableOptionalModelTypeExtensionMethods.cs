/*
 * Sorts AvailableOptionalModelType values into fixed groups: back boxes, accessories for MQSPS,
 * and items hidden in the control intent report.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public static class AvailableOptionalModelTypeExtensionMethods
{
    public static bool IsBackBox(this AvailableOptionalModelType availableOptionalModelType)
    {
        var result = false;
        // Only these three back box types count; every other value gives false.
        if (availableOptionalModelType is AvailableOptionalModelType.HomeworksQSBackbox
            or AvailableOptionalModelType.SeetouchSeriesBackbox
            or AvailableOptionalModelType.ArchitraveAndSignatureSeriesBackbox)
        {
            result = true;
        }

        return result;
    }

    public static bool IsAccessoryForMQSPS(this AvailableOptionalModelType availableOptionalModelType)
    {
        // Only EyeBrowDoorMechanism and MotionSensor return true.
        if (availableOptionalModelType is AvailableOptionalModelType.EyeBrowDoorMechanism
            or AvailableOptionalModelType.MotionSensor)
        {
            return true;
        }

        return false;
    }

    public static bool IsIncludedInControlIntentReportHiddenItems(this AvailableOptionalModelType
        availableOptionalModelType)
    {
        // True only for MultiChannelWirelessController and Lumaris96WPowerInterface.
        return availableOptionalModelType is AvailableOptionalModelType.MultiChannelWirelessController ||
               availableOptionalModelType ==
               AvailableOptionalModelType
                   .Lumaris96WPowerInterface;
    }
}
