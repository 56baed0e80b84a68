/*
 * Fields that identify a white-tuning fixture: manufacturer name and model number.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum WhiteTuningFixtureDimensionType
    {
        ManufacturerName = 1,
        ManufacturerModelNumber = 2,
        // members named by 007, written here; numbers not in the first commit
        ModelNumber = 3,
        Manufacturer = 4
    }
}
