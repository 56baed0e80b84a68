/*
 * Converts a go-to-load-state parameter record into a column-value map for the load state
 * parameter table, through one shared writer made on first use. Besides delay and fade, it carries
 * the colour settings: CIE 1931 x and y chromaticity, a colour swatch template ID, vibrancy and
 * its GUI auto flag, intensity, a warm-dim curve ID and CCT.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GoToLoadStateParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        private static GoToLoadStateParameterSQLiteDataWriter instance;

        public static GoToLoadStateParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Locking only while instance is null keeps construction to one writer without
                    // serialising later reads.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GoToLoadStateParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandGoToLoadStateParameter;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictGoToLoadStateParamData = new ();
            // When the argument is null or of another type, none of the eleven columns is added
            // and the map is empty.
            if (dataObject is GoToLoadStateParameterData goToLoadStateParameterData)
            {
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.ObjectID.ToString(), goToLoadStateParameterData.ObjectID);
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.Delay.ToString(), goToLoadStateParameterData.Delay);
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.Fade.ToString(), goToLoadStateParameterData.Fade);
                // x, y, the swatch template ID and CCT are each written as set; nothing here
                // derives one from another.
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.CIE1931X.ToString(), goToLoadStateParameterData.CIE1931X);
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.CIE1931Y.ToString(), goToLoadStateParameterData.CIE1931Y);
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.ColorSwatchTemplateID.ToString(), goToLoadStateParameterData.ColorSwatchTemplateID);
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.Vibrancy.ToString(), goToLoadStateParameterData.Vibrancy);
                // GUIAutoVibrancy sits beside Vibrancy as its own column; setting one does not
                // change the other in this map.
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.GUIAutoVibrancy.ToString(), goToLoadStateParameterData.GUIAutoVibrancy);
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.Intensity.ToString(), goToLoadStateParameterData.Intensity);
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.WarmDimCurveID.ToString(), goToLoadStateParameterData.WarmDimCurveId);
                // CCT is the last of the eleven entries that a matching record yields.
                dictGoToLoadStateParamData.Add(GoToLoadStateParameterTableColumns.CCT.ToString(), goToLoadStateParameterData.CCT);
            }

            return dictGoToLoadStateParamData;
        }
        #endregion
    }
}
