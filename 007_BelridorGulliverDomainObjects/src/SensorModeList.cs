/*
 * Holds the sensor modes of one SensorModeManager. Adding a user mode first trims any existing
 * mode that contains the new low end or high end, and only then creates and appends the new mode.
 * Fetch fills the list of a saved manager from one query, with list-changed events suppressed
 * while it loads.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The SensorModeList stores all the sensor mode for a sensor.
    /// </summary>
    public class SensorModeList : DomainObjectListBase<SensorMode, SensorModeManager>
    {
        public SensorModeList(SensorModeManager parent, string listName)
            : base(parent, listName) { }

        internal SensorMode AddNewSenorMode(string name, double lowEnd, double highEnd, bool isSystemMode)
        {
            // Trimming happens before the new mode is created and added, so the containment
            // searches see only existing modes.
            ModifyExistingModesToAccomodateNewMode(lowEnd, highEnd, isSystemMode);
            SensorMode newMode = SensorMode.Create(name, OwnerOfTheList, lowEnd, highEnd, isSystemMode);
            base.Add(newMode);
            return newMode;
        }

        private void ModifyExistingModesToAccomodateNewMode(double lowEnd, double highEnd, bool isSystemMode)
        {
            // System modes are added as given and never reshape the existing modes.
            if (!isSystemMode)
            {
                SensorModeManager sensorHandler = OwnerOfTheList;
                // The comparisons use display units, so a half-degree or rounded value is matched
                // against the modes' displayed limits.
                double lowEndInTemperatureUnits = SensorMode.ConvertValueInTemperatureUnitsIfApplicable(lowEnd, sensorHandler.DoesSupportHalfDegreeCelsius);
                double highEndInTemperatureUnits = SensorMode.ConvertValueInTemperatureUnitsIfApplicable(highEnd, sensorHandler.DoesSupportHalfDegreeCelsius);

                // Bounds are inclusive, and FirstOrDefault takes the first matching mode in list
                // order when several contain the value.
                SensorMode sensorModeContainingNewLowEnd =
                    sensorHandler.ObservableSensorModes.FirstOrDefault(mode =>
                    mode.LowEndInTemperatureUnits <= lowEndInTemperatureUnits && mode.HighEndInTemperatureUnits >= lowEndInTemperatureUnits);

                SensorMode sensorModeContainingNewHighEnd =
                    sensorHandler.ObservableSensorModes.FirstOrDefault(mode =>
                    mode.LowEndInTemperatureUnits <= highEndInTemperatureUnits && mode.HighEndInTemperatureUnits >= highEndInTemperatureUnits);

                if (sensorModeContainingNewLowEnd != null && sensorModeContainingNewLowEnd == sensorModeContainingNewHighEnd)
                {
                    // Same containing mode: with an existing mode of 0–100, a new mode of 0–40
                    // moves the old low end to 41. A new mode of 20–40 instead moves the old high
                    // end to 19.
                    if (lowEndInTemperatureUnits == sensorModeContainingNewLowEnd.LowEndInTemperatureUnits)
                    {
                        sensorModeContainingNewLowEnd.LowEndInTemperatureUnits = GetLowEndValueToUpdate(sensorModeContainingNewLowEnd.HighEndInTemperatureUnits, highEndInTemperatureUnits);
                    }
                    else
                    {
                        sensorModeContainingNewLowEnd.HighEndInTemperatureUnits = GetHighEndValueToUpdate(sensorModeContainingNewLowEnd.LowEndInTemperatureUnits, lowEndInTemperatureUnits);
                    }
                }
                else
                {
                    // Different modes: with A at 0–50, B at 51–100 and a new mode of 30–70, A's
                    // high end becomes 29 and B's low end becomes 71.
                    if (sensorModeContainingNewLowEnd != null)
                    {
                        sensorModeContainingNewLowEnd.HighEndInTemperatureUnits = GetHighEndValueToUpdate(sensorModeContainingNewLowEnd.LowEndInTemperatureUnits, lowEndInTemperatureUnits);
                    }

                    if (sensorModeContainingNewHighEnd != null)
                    {
                        sensorModeContainingNewHighEnd.LowEndInTemperatureUnits = GetLowEndValueToUpdate(sensorModeContainingNewHighEnd.HighEndInTemperatureUnits, highEndInTemperatureUnits);
                    }
                }
            }
        }

        private double GetLowEndValueToUpdate(double highEndOfModeBeingUpdated, double highEndOfModeBeingAdded)
        {
            // The result is capped at the updated mode's own high end. With a high end of 100 and
            // a new high of 100, it returns 100, not 101.
            if (highEndOfModeBeingAdded + 1 > highEndOfModeBeingUpdated)
            {
                return highEndOfModeBeingUpdated;
            }

            return highEndOfModeBeingAdded + 1;
        }

        private double GetHighEndValueToUpdate(double lowEndOfModeBeingUpdated, double lowEndOfModeBeingAdded)
        {
            // The result is floored at the updated mode's own low end. With a low end of 0 and a
            // new low of 0, it returns 0, not -1.
            if (lowEndOfModeBeingAdded - 1 < lowEndOfModeBeingUpdated)
            {
                return lowEndOfModeBeingUpdated;
            }

            return lowEndOfModeBeingAdded - 1;
        }

        #region Fetch Routines
        /// <summary>
        /// Fetch all of the sensor modes from the database.
        /// </summary>
        public override void Fetch()
        {
            // Fetch only if the owner is not new
            if (!OwnerOfTheList.IsNew)
            {
                // A new owner has nothing stored yet, so the query runs only for a saved manager.
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SensorModeInSensorHandler"))
                {
                    dbProvider.Add("@SensorHandlerID", new uint?(OwnerOfTheList.Id));
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // Suppress events during load
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    try
                    {
                        while (reader.Read())
                        {
                            // Each row goes through the SensorMode cache, so modes loaded elsewhere
                            // are shared, not duplicated.
                            base.Add(SensorMode.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                        }
                    }
                    finally
                    {
                        // Enable event
                        OwnerOfTheList.SuppressListChangedEvent = false;
                    }
                }
            }
        }
        #endregion
    }
}
