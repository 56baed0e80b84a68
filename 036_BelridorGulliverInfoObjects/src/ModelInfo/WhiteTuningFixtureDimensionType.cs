/*
 * Fields that identify a white-tuning fixture: manufacturer name and model number.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum WhiteTuningFixtureDimensionType
    {
        ManufacturerName = 1,
        ManufacturerModelNumber = 2,
    }
}
