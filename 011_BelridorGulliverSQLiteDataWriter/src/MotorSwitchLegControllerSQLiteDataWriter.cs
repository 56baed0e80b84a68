/*
 * Writes motor switch-leg controllers by reusing the switch-leg mapping inherited from
 * SwitchLegControllerSQLiteDataWriter and sending the result to MotorSWLegTable. GetDataDictionary
 * first takes the base dictionary, then removes the MaximumSwitchLegScene column when the object
 * is MotorSwitchLegControllerData. Instance lazily creates the one writer that all callers share.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents MotorSwitchLegControllerSQLiteDataWriter
    /// Derived from <see cref="SwitchLegControllerSQLiteDataWriter"/>
    /// </summary>
    public class MotorSwitchLegControllerSQLiteDataWriter : SwitchLegControllerSQLiteDataWriter
    {
        /// <summary>
        /// Singleton instance of the MotorSwitchLegControllerSQLiteDataWriter
        /// </summary>
        private static MotorSwitchLegControllerSQLiteDataWriter instance;
        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static readonly object objectLock = new object();
        /// <summary>
        /// Gets the Singleton instance of the MotorSwitchLegControllerSQLiteDataWriter
        /// </summary>
        public static MotorSwitchLegControllerSQLiteDataWriter Instance
        {
            get
            {
                // Once the writer exists, it is returned without locking.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Second check under the lock so that simultaneous first callers do not
                        // each create a writer.
                        if (instance == null)
                        {
                            instance = new MotorSwitchLegControllerSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Overrides SQLiteDataWriterBase.SQLiteTable
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // Overrides the inherited switch-leg table so that these rows go to
                // MotorSWLegTable instead.
                return SQLiteDBInfo.SQLiteTables.MotorSwitchLegController;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with SwitchLegControllerTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The base mapping must run first; the step below only edits the dictionary it
            // returns.
            Dictionary<string, object> dataDictionary = base.GetDataDictionary(dataObject);

            // For any other object type, the base dictionary is returned untouched.
            if (dataObject is MotorSwitchLegControllerData)
            {
                // Remove returns false rather than throwing when the key is absent, so this step
                // works whether or not the base added that column.
                dataDictionary.Remove(SwitchLegControllerTableColumns.MaximumSwitchLegScene.ToString());
            }

            return dataDictionary;
        }
    }
}
