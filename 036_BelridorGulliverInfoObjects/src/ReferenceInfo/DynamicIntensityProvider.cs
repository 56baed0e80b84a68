/*
 * Looks up status-light intensities for a control station device type, brightness level and colour
 * info id through one stored procedure. One method returns the status-on intensity column of the
 * result and the other returns the backlight column.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public static class DynamicIntensityProvider
    {
        public static int? GetOnLevelBrightnessIntensity(int controlStationDeviceTypeId, int brightnessLevel, uint colorInfoId)
        {
            int? intensity = null;

            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FETCHBRIGHTNESSINTENSITY", true))
            {
                dbProvider.Add("@CONTROLSTATIONDEVICETYPEID", controlStationDeviceTypeId);
                dbProvider.Add("@DEVICEBRIGHTNESS", brightnessLevel);
                dbProvider.Add("@COLORINFOID", colorInfoId);
                PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Each row overwrites the value, so with several rows the last one wins; with no
                // rows the method returns null.
                while (reader.Read())
                {
                    intensity = reader.GetInt32("STATUSONINTENSITY");
                }
            }

            return intensity;
        }

        /// <summary>
        /// Runs the same procedure with the same parameters as GetOnLevelBrightnessIntensity; only
        /// the column read from the result differs.
        /// </summary>
        public static int? GetOffLevelBrightnessIntensity(int controlStationDeviceTypeId, int brightnessLevel, uint colorInfoId)
        {
            int? intensity = null;

            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FETCHBRIGHTNESSINTENSITY", true))
            {
                dbProvider.Add("@CONTROLSTATIONDEVICETYPEID", controlStationDeviceTypeId);
                dbProvider.Add("@DEVICEBRIGHTNESS", brightnessLevel);
                dbProvider.Add("@COLORINFOID", colorInfoId);

                PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    intensity = reader.GetInt32("DEVICEBACKLIGHTINTENSITY");
                }
            }

            return intensity;
        }
    }
}
