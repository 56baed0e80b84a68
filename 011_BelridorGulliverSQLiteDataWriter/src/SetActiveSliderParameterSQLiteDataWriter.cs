/*
 * Maps a SetActiveSliderParameterData record to ObjectID, SliderCsdID, Fade and Delay columns for
 * the SetActiveSliderParameter table. It goes through one shared writer created on first use.
 */
using System.Collections.Generic;

using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SetActiveSliderParameterSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Private Members

        private static readonly object objectLock = new object();

        /// <summary>
        /// Shared writer instance; assigned once, inside the lock, by Instance.
        /// </summary>
        private static SetActiveSliderParameterSQLiteDataWriter instance;
        #endregion Private Members

        #region Public Methods
        /// <summary>
        /// Reads after creation skip the lock. The inner null test under objectLock stops two
        /// threads from each creating a writer.
        /// </summary>
        public static SetActiveSliderParameterSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SetActiveSliderParameterSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion Public Methods

        #region Public Members
        /// <summary>
        /// Fixed target table, the same whatever record is passed in.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandSetActiveSliderParameter;

        #endregion Public Members
        #region Protected Methods
        /// <summary>
        /// The as-cast turns a null or wrongly typed argument into null, so the method then returns
        /// an empty map instead of throwing.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            SetActiveSliderParameterData setActiveSliderParameterData = dataObject as SetActiveSliderParameterData;
            Dictionary<string, object> valueDictionary = new Dictionary<string, object>();
            if (setActiveSliderParameterData != null)
            {
                // Adds four entries keyed by the enum member names; the values go in without
                // conversion or range checks.
                valueDictionary.Add(SetActiveSliderParameterTableColumns.ObjectID.ToString(), setActiveSliderParameterData.ObjectID);
                valueDictionary.Add(SetActiveSliderParameterTableColumns.SliderCsdID.ToString(), setActiveSliderParameterData.SliderCsdID);
                valueDictionary.Add(SetActiveSliderParameterTableColumns.Fade.ToString(), setActiveSliderParameterData.Fade);
                valueDictionary.Add(SetActiveSliderParameterTableColumns.Delay.ToString(), setActiveSliderParameterData.Delay);
            }
            return valueDictionary;
        }
        #endregion Protected Methods
    }
}
