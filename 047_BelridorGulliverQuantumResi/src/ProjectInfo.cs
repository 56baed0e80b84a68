/*
 * Fills a project's location details from a single DataRow and resolves the state and country
 * descriptions through LocationStateInfo.
 */
using System.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi
{
    public class ProjectInfo
    {
        public string RootAreaName { get; set; }
        public string CountryName { get; set; }
        public string CityName { get; set; }
        public string StateName { get; set; }
        public int Latitiude { get; set; }
        public int Longitude { get; set; }
        public void ReadProperties(DataRow row)
        {
            RootAreaName = GetValueFromColumn<string>(row, "Name");
            // When the SelectedStateID column is missing this yields 0, and that 0 is still passed
            // to LocationStateInfo.Fetch.
            uint stateId = GetValueFromColumn<uint>(row, "SelectedStateID");
            CityName = GetValueFromColumn<string>(row, "SelectedCityName");
            LocationStateInfo locationState = LocationStateInfo.Fetch(stateId);
            StateName = locationState.Description;
            CountryName = locationState.LocationCountryInfo.Description;
            Latitiude = GetValueFromColumn<int>(row, "Latitude") ;
            Longitude = GetValueFromColumn<int>(row, "Longitude") ;
        }
        /// <summary>
        /// A missing column gives default(T), which is null for strings and 0 for numbers. Because
        /// the cast unboxes, a value that is present must already be of exactly type T.
        /// </summary>
        private T GetValueFromColumn<T>(DataRow row, string columnName)
        {
            if (row.Table.Columns.Contains(columnName) && !row.IsNull(columnName))
                return (T)row[columnName];
            else
                return default(T);
        }

    }
}
