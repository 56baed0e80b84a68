/*
 * Adds a mounting check: the four myRoom retrofit mountings return true, and every other
 * SensorMountingType value falls through the switch and keeps the initial false.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class SensorMountingTypeExtensionMethods
    {
        public static bool CanShowActivateInstructionsForOccupancyVacancySensor(this SensorMountingType sensorMountingType)
        {
            bool canShowActivateInstructions = false;
            switch (sensorMountingType) 
            {
                case SensorMountingType.myRoomStandardRetrofit:
                case SensorMountingType.myRoomSmartRetrofit:
                case SensorMountingType.myRoomPlusRetrofit:
                case SensorMountingType.myRoomDualRelayRetrofit:
                        canShowActivateInstructions = true;
                    break;  
             }
             return canShowActivateInstructions;    
        }   
    }
    
}
