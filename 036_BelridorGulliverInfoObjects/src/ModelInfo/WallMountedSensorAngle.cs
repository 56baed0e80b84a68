using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// All the Wall Mounted sensor's Orientation/Angle Types
    /// </summary>
    public enum WallMountedSensorAngle
    {
        /// <summary>
        /// Sensor's default orientation is Four-way
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.Device_None_Text)]
        None = 0,

        /// <summary>
        /// Sensor's default orientation is Flipped upside down
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.WallMountedSensor_OrientationNinety_Text)]
        Ninety = 1,

        /// <summary>
        /// Sensor's default orientation is Flipped back around
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.WallMountedSensor_OrientationOneEighty_Text)]
        OneEighty = 2,

        /// <summary>
        /// Sensor is in a hallway
        /// </summary>
        [I18NInformation((int)GeneralLanguageResourceIdInfoObject.WallMountedSensor_OrientationHallWay_Text)]
        HallWay = 3
    }
}
