/*
 * Groups sensor associations by sensor kind into a dictionary keyed by a display string, creating
 * each group's collection on first use. Several sensor types share a group: both daylight types go
 * under the daylight key and the three occupancy types under the occupancy key. Types not handled
 * are ignored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.ModelViews
{
    public class SensorAccessorUtilityMethods
    {
        #region Members

        /// <summary>
        /// Generic over the associated value T. The dictionary is passed by ref but is only changed
        /// in place, never replaced. A pair already present is appended again, since
        /// ObservableCollection allows repeats.
        /// </summary>
        public static void InitializeDictionary<T>(ref Dictionary<string, ObservableCollection<KeyValuePair<SensorModelView, T>>> associationDictionary, SensorTypes sensorType, KeyValuePair<SensorModelView, T> keyValue)
        {
            // Sensor types not listed here fall through the switch; nothing is added and no key is
            // created for them.
            switch (sensorType)
            {
                case SensorTypes.RadioRAPPico:
                    // A key is created only when a sensor of that kind arrives, so an empty group
                    // never appears in the dictionary.
                    if (!associationDictionary.ContainsKey(PicoKey))
                    {
                        associationDictionary.Add(PicoKey, new ObservableCollection<KeyValuePair<SensorModelView, T>>());
                    }
                    associationDictionary[PicoKey].Add(keyValue);
                    break;

                case SensorTypes.RadioRAPDaylight:
                    if (!associationDictionary.ContainsKey(RFdaylightKey))
                    {
                        associationDictionary.Add(RFdaylightKey, new ObservableCollection<KeyValuePair<SensorModelView, T>>());
                    }
                    associationDictionary[RFdaylightKey].Add(keyValue);
                    break;

                case SensorTypes.RadioRAPSingleZoneOccupancy:
                    if (!associationDictionary.ContainsKey(RFoccupancyKey))
                    {
                        associationDictionary.Add(RFoccupancyKey, new ObservableCollection<KeyValuePair<SensorModelView, T>>());
                    }
                    associationDictionary[RFoccupancyKey].Add(keyValue);
                    break;

                // Shares the occupancy group with RadioRAPSingleZoneOccupancy.
                case SensorTypes.WSXS01ZSS:      // White Space Technology device operates as Single Zone Occupancy Sensor.
                    if (!associationDictionary.ContainsKey(RFoccupancyKey))
                    {
                        associationDictionary.Add(RFoccupancyKey, new ObservableCollection<KeyValuePair<SensorModelView, T>>());
                    }
                    associationDictionary[RFoccupancyKey].Add(keyValue);
                    break;

                // Also shares the occupancy group.
                case SensorTypes.WSDTBOBATDTIWSZSS: //D.TB.O.BA, D.T.BCM..I.WS.Z.SS
                    if (!associationDictionary.ContainsKey(RFoccupancyKey))
                    {
                        associationDictionary.Add(RFoccupancyKey, new ObservableCollection<KeyValuePair<SensorModelView, T>>());
                    }
                    associationDictionary[RFoccupancyKey].Add(keyValue);
                    break;

                // Shares the daylight group with RadioRAPDaylight.
                case SensorTypes.WSJPCWSDS:              // White Space Technology device operates as Daylight Sensor.
                    if (!associationDictionary.ContainsKey(RFdaylightKey))
                    {
                        associationDictionary.Add(RFdaylightKey, new ObservableCollection<KeyValuePair<SensorModelView, T>>());
                    }
                    associationDictionary[RFdaylightKey].Add(keyValue);
                    break;
            }
        }     


        /// <summary>
        /// These strings are the dictionary keys callers look up, so changing one changes which
        /// group callers find.
        /// </summary>
        private const string PicoKey = "Pico";
        private const string RFdaylightKey = "Daylight/Shadow";
        private const string RFoccupancyKey = "Occupancy";
        #endregion
    }
}
