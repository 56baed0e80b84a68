/*
 * Caches slider device reference rows and answers lookups by model, or by a pair of models, for
 * the model number base, gang count and description. Only one object exists, handed out by
 * Instance. The first read of SliderDeviceInfos fills a DataTable from the
 * "sel_AllSliderDeviceInfos" stored procedure, and later reads reuse it. Each public or internal
 * lookup uses that table only when a ganged model is given. Without one, it falls back to data on
 * the model itself. A pair with no matching row yields an empty string or 0.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// CLass that caches the Slider related Database Data: <see cref="SPU_API_instage_raw.Slider"/>
    /// </summary>
    public class SliderDeviceInfo
    {
        /// <summary>
        /// Lock object for the check-lock-check sequence in Instance, so two threads cannot both
        /// construct the single object.
        /// </summary>
        private static readonly object syncObject = new ();
        private static SliderDeviceInfo instance;

        // private ALL I/O Column Names
        private const string modelInfoIdColumnName = "SLIDERMODELINFOID";
        /// <summary>
        /// Second key column: a row describes one model combined with one ganged model, so lookups
        /// match on both ids.
        /// </summary>
        private const string gangedModelInfoIDColumnName = "GANGEDMODELINFOID";
        private const string belridorModelNumberBaseColumnName = "LUTRONMODELNUMBERBASE";
        private const string numberOfGangsColumnName = "NUMBEROFGANGS";
        private const string descriptionStringIDColumnName = "DESCRIPTIONSTRINGID";
        private const string descriptionStringKeyColumnName = "DESCRIPTIONSTRINGKEY";

        // private Data Table unpopulated container
        private DataTable sliderDeviceInfos;

        /// <summary>
        /// Private, so Instance is the only way to get an object and the cached table is held once.
        /// </summary>
        private SliderDeviceInfo()
        {
        }

        /// <summary>
        /// Gets the instance of <see cref="SliderDeviceInfo"/> class
        /// </summary>
        public static SliderDeviceInfo Instance
        {
            get
            {
                // The first check avoids taking the lock once the object exists.
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        // The second check is needed because another thread may have created the
                        // object while this one waited for the lock.
                        if (instance == null)
                        {
                            instance = new SliderDeviceInfo();
                        }
                    }
                }

                // Every call after the first returns the same object.
                return instance;
            }
        }

        /// <summary>
        /// Gets the <see cref="SPU_API_instage_raw.Slider"/> information
        /// </summary>
        private DataTable SliderDeviceInfos
        {
            get
            {
                // Because only Instance creates objects, Instance and this are the same object, so
                // the field checked here is the one assigned below.
                if (Instance.sliderDeviceInfos == null)
                {
                    // The columns are declared with types before loading so that Field<int> and
                    // Field<string> later read typed values; Field<int> throws if a cell holds
                    // DBNull.
                    DataTable data = new DataTable();
                    data.Columns.Add(modelInfoIdColumnName, typeof(int));
                    data.Columns.Add(gangedModelInfoIDColumnName, typeof(int));
                    data.Columns.Add(numberOfGangsColumnName, typeof(int));
                    data.Columns.Add(belridorModelNumberBaseColumnName, typeof(string));
                    data.Columns.Add(descriptionStringIDColumnName, typeof(int));
                    data.Columns.Add(descriptionStringKeyColumnName, typeof(string));

                    // Calling the SQL SP which populates the DataTable with rows of data
                    using (var db = DataAccessManager.NewModelInfoDataSetProvider("sel_AllSliderDeviceInfos"))
                    {
                        // Loading the SQL Data to out local DataTable container
                        db.LoadDataTable(data);
                    }

                    // Assigning to our local unpopulated mVarible
                    this.sliderDeviceInfos = data;
                }

                // Stays filled for the life of the process; nothing in this class clears it.
                return this.sliderDeviceInfos;
            }
        }

        /// <summary>
        /// Gets the Model number base of ganged tandem device or <see cref="BelridorModelInfo.BelridorModelNumberBase"/> of <paramref name="modelInfo"/>
        /// </summary>
        /// <param name="modelInfo"><see cref="BelridorModelInfo"/></param>
        /// <param name="gangedModelInfo"><see cref="BelridorModelInfo"/>, if not null check for ganged or tandem Model</param>
        /// <returns>Belridor Model Number Base</returns>
        public string GetBelridorModelNumberBase(ModelInfo modelInfo, ModelInfo gangedModelInfo)
        {
            // A single model uses its own model number base; only a combination is looked up in
            // the table.
            if (gangedModelInfo != null)
            {
                // Deferred query: each FirstOrDefault below reruns the scan over all rows and
                // takes the first row whose two ids match.
                var sliderInfo = from info in this.SliderDeviceInfos.AsEnumerable()
                                 where info.Field<int>(modelInfoIdColumnName) == modelInfo.Id
                                       && info.Field<int>(gangedModelInfoIDColumnName) == gangedModelInfo.Id
                                 select info;
                // When several rows match the same pair, the first in table order wins.
                if (sliderInfo.FirstOrDefault() != null)
                {
                    // The model number base of the combination, as stored in the row.
                    return sliderInfo.FirstOrDefault().Field<string>(belridorModelNumberBaseColumnName);
                }
            }
            else
            {
                return modelInfo.BelridorModelNumberBase;
            }

            // Reached only when a ganged model was given but no row matches the pair.
            return string.Empty;
        }

        /// <summary>
        /// Get Number Of Gang Tandem Device
        /// </summary>
        /// <param name="modelInfo"><paramref name="modelInfo"/></param>
        /// <param name="gangedModelInfo"><paramref name="gangedModelInfo"/></param>
        /// <returns>Number of Gangs</returns>
        internal uint GetNumberOfGangs(ModelInfo modelInfo, ModelInfo gangedModelInfo)
        {
            // Same pair lookup as GetBelridorModelNumberBase, but reading the gang count.
            if (gangedModelInfo != null)
            {
                var sliderInfo = from info in this.SliderDeviceInfos.AsEnumerable()
                                 where info.Field<int>(modelInfoIdColumnName) == modelInfo.Id
                                       && info.Field<int>(gangedModelInfoIDColumnName) == gangedModelInfo.Id
                                 select info;
                if (sliderInfo.FirstOrDefault() != null)
                {
                    // The stored int is cast to uint, so a stored 3 is returned as 3u.
                    return (uint)sliderInfo.FirstOrDefault().Field<int>(numberOfGangsColumnName);
                }
            }
            else
            {
                // Without a ganged model, the count comes from the model's control station device
                // info.
                return modelInfo.ControlStationDeviceInfo.NumberOfGangs;
            }

            // A pair with no row reports 0 gangs.
            return 0;
        }

        /// <summary>
        /// Get the maximum gang size value for a given Model info
        /// </summary>
        /// <param name="modelInfo">belridor model info</param>
        /// <returns>max number of gang possible for a given model info</returns>
        internal uint GetMaxGangSize(ModelInfo modelInfo)
        {
            // Matches on the model id alone, ignoring the ganged id, and returns the gang count of
            // the first matching row in table order.
            var sliderInfo = from info in this.SliderDeviceInfos.AsEnumerable()
                             where info.Field<int>(modelInfoIdColumnName) == modelInfo.Id
                             select info;
            // A model that appears in no slider row gives 0.
            if (sliderInfo.FirstOrDefault() != null)
            {
                return (uint)sliderInfo.FirstOrDefault().Field<int>(numberOfGangsColumnName);
            }

            return 0;
        }

        /// <summary>
        /// Get Description from <see cref="SliderDeviceInfo"/>
        /// </summary>
        /// <param name="modelInfo">Model Info object</param>
        /// <param name="gangedModelInfo">Ganged model Info Object</param>
        /// <param name="culture">Culture Info</param>
        /// <returns>ModelInfo Description</returns>
        internal string GetDescription(ModelInfo modelInfo, ModelInfo gangedModelInfo, CultureInfo culture = null)
        {
            // A single model returns its own description; a pair uses the localized string stored
            // for the combination.
            if (gangedModelInfo != null)
            {
                var sliderInfo = from info in this.SliderDeviceInfos.AsEnumerable()
                                 where info.Field<int>(modelInfoIdColumnName) == modelInfo.Id
                                       && info.Field<int>(gangedModelInfoIDColumnName) == gangedModelInfo.Id
                                 select info;
                if (sliderInfo.FirstOrDefault() != null)
                {
                    // Builds the localization key from the key and id columns of the matching row.
                    I18NStringKey i18NStringKey = sliderInfo.FirstOrDefault().GetNotNullI18NStringKey(descriptionStringKeyColumnName, descriptionStringIDColumnName);
                    // The two models' own descriptions, in the given culture, are passed as
                    // arguments to the combined string, model first, then ganged model.
                    return BelridorI18NReader.GetReader().GetInstance().GetString(i18NStringKey, culture, modelInfo.GetModelInfoDescription(culture), gangedModelInfo.GetModelInfoDescription(culture));
                }
            }
            else
            {
                // The culture is passed through unchanged, including when it is the default null.
                return modelInfo.GetModelInfoDescription(culture);
            }

            // A ganged model with no matching row gives an empty description.
            return string.Empty;
        }
    }
}
