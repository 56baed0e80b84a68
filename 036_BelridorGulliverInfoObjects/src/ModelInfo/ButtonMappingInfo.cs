/*
 * Builds a table of source-to-target button number pairs from one stored procedure, and uses it to
 * decide what happens to each button when one keypad appearance is turned into another. Each
 * static factory runs a different procedure but fills the table the same way. Lookups in either
 * direction go through LINQ Single. A negative number on either side of a pair marks a button with
 * no counterpart, and that is what the delete, create and programming-lost checks test for.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public class ButtonMappingInfo
    {
        /// <summary>
        /// Appearance values handed to the query, kept so callers can tell which two appearances
        /// this table was built for.
        /// </summary>
        private string sourceAppearanceTypeInfo;
        private string targetAppearanceTypeInfo;
        /// <summary>
        /// Each pair is (source number, target number), in the order the rows were read. It is null
        /// only on an instance made with the implicit public constructor instead of a factory.
        /// </summary>
        private List<KeyValuePair<int, int>> buttonMappingList;

        public string SourceAppearanceTypeInfo
        {
            get { return sourceAppearanceTypeInfo; }
        }

        public string TargetAppearanceTypeInfo
        {
            get { return targetAppearanceTypeInfo; }
        }

        public ReadOnlyCollection<KeyValuePair<int, int>> ButtonMappingList
        {
            // Returns a read-only view over the live list rather than a copy, and passes a null
            // list through as null.
            get { return buttonMappingList == null ? null : buttonMappingList.AsReadOnly(); }
        }

        /// <summary>
        /// Throws InvalidOperationException unless exactly one pair has this source number, so
        /// absent or duplicated source numbers in the query result surface here. Example: with
        /// pairs (1,2) and (2,-1), source 1 gives 2 and source 2 gives -1.
        /// </summary>
        public int GetTargetComponentNumber(int sourceComponentNumber)
        {
            return buttonMappingList.Single(p => p.Key == sourceComponentNumber).Value;
        }

        /// <summary>
        /// Mirror of the lookup above, matched on the target side. It throws unless exactly one
        /// pair has this target number.
        /// </summary>
        public int GetSourceComponentNumber(int targetComponentNumber)
        {
            return buttonMappingList.Single(p => p.Value == targetComponentNumber).Key;
        }

        /// <summary>
        /// The target appearance comes first and the source second, so callers must pass them in
        /// that order. A query that returns no rows gives an empty table, not null.
        /// </summary>
        public static ButtonMappingInfo CreateNew(string targetModelAppearanceTypeInfo, string sourceModelAppearanceTypeInfo)
        {
            ButtonMappingInfo returnObject = new ButtonMappingInfo();
            returnObject.buttonMappingList = new List<KeyValuePair<int, int>>();
            returnObject.targetAppearanceTypeInfo = targetModelAppearanceTypeInfo;
            returnObject.sourceAppearanceTypeInfo = sourceModelAppearanceTypeInfo;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FetchComponentNmbrMap", true))
            {
                dbProvider.Add("@SourceModelAppearanceValue", sourceModelAppearanceTypeInfo);
                dbProvider.Add("@TargetModelAppearanceValue", targetModelAppearanceTypeInfo);
                // Nullable .Value throws InvalidOperationException if a row holds a null number,
                // and that aborts the whole build.
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    int sourceComponentNumber = reader.GetInt32("SourceComponentNumber").Value;
                    int targetComponentNumber = reader.GetInt32("TargetComponentNumber").Value;
                    returnObject.buttonMappingList.Add(new KeyValuePair<int, int>(sourceComponentNumber, targetComponentNumber));
                }
            }
            return returnObject;
        }
        /// <summary>
        /// Same steps as CreateNew; only the stored procedure differs.
        /// </summary>
        public static ButtonMappingInfo CreateNewForGrafikEye(string targetModelAppearanceTypeInfo, string sourceModelAppearanceTypeInfo)
        {
            ButtonMappingInfo returnObject = new ButtonMappingInfo();
            returnObject.buttonMappingList = new List<KeyValuePair<int, int>>();
            returnObject.targetAppearanceTypeInfo = targetModelAppearanceTypeInfo;
            returnObject.sourceAppearanceTypeInfo = sourceModelAppearanceTypeInfo;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FetchComponentNmbrMapQSG", true))
            {
                dbProvider.Add("@SourceModelAppearanceValue", sourceModelAppearanceTypeInfo);
                dbProvider.Add("@TargetModelAppearanceValue", targetModelAppearanceTypeInfo);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    int sourceComponentNumber = reader.GetInt32("SourceComponentNumber").Value;
                    int targetComponentNumber = reader.GetInt32("TargetComponentNumber").Value;
                    returnObject.buttonMappingList.Add(new KeyValuePair<int, int>(sourceComponentNumber, targetComponentNumber));
                }
            }
            return returnObject;
        }
        /// <summary>
        /// Here both sides are read from position-template columns. For tables made this way, the
        /// lookups and the delete and create checks work on template positions rather than
        /// component numbers.
        /// </summary>
        public static ButtonMappingInfo CreateNewForDKP(string targetModelAppearanceTypeInfo, string sourceModelAppearanceTypeInfo)
        {
            ButtonMappingInfo returnObject = new ButtonMappingInfo();
            returnObject.buttonMappingList = new List<KeyValuePair<int, int>>();
            returnObject.targetAppearanceTypeInfo = targetModelAppearanceTypeInfo;
            returnObject.sourceAppearanceTypeInfo = sourceModelAppearanceTypeInfo;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FTCHPOSTEMPTOUCHSCREENKP", true))
            {
                dbProvider.Add("@SourceModelAppearanceValue", sourceModelAppearanceTypeInfo);
                dbProvider.Add("@TargetModelAppearanceValue", targetModelAppearanceTypeInfo);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    int sourceComponentNumber = reader.GetInt32("SOURCEPOSITIONTEMPLATE").Value;
                    int targetComponentNumber = reader.GetInt32("TARGETPOSITIONTEMPLATE").Value;
                    returnObject.buttonMappingList.Add(new KeyValuePair<int, int>(sourceComponentNumber, targetComponentNumber));
                }
            }
            return returnObject;
        }

        /// <summary>
        /// Mixed table: the key is a source component number and the value is a target position
        /// template.
        /// </summary>
        public static ButtonMappingInfo CreateNewForKeypadToDKP(string targetModelAppearanceTypeInfo, string sourceModelAppearanceTypeInfo)
        {
            ButtonMappingInfo returnObject = new ButtonMappingInfo();
            returnObject.buttonMappingList = new List<KeyValuePair<int, int>>();
            returnObject.targetAppearanceTypeInfo = targetModelAppearanceTypeInfo;
            returnObject.sourceAppearanceTypeInfo = sourceModelAppearanceTypeInfo;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("sel_POSTemplateDKP", true))
            {
                dbProvider.Add("@SourceModelAppearanceValue", sourceModelAppearanceTypeInfo);
                dbProvider.Add("@TargetModelAppearanceValue", targetModelAppearanceTypeInfo);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    int sourceComponentNumber = reader.GetInt32("SOURCECOMPONENTNUMBER").Value;
                    int targetComponentNumber = reader.GetInt32("TARGETPOSITIONTEMPLATE").Value;
                    returnObject.buttonMappingList.Add(new KeyValuePair<int, int>(sourceComponentNumber, targetComponentNumber));
                }
            }
            return returnObject;
        }
        /// <summary>
        /// Same steps as CreateNew with a different stored procedure.
        /// </summary>
        public static ButtonMappingInfo CreateNewForPalladiom(string targetModelAppearanceTypeInfo, string sourceModelAppearanceTypeInfo)
        {
            ButtonMappingInfo returnObject = new ButtonMappingInfo();
            returnObject.buttonMappingList = new List<KeyValuePair<int, int>>();
            returnObject.targetAppearanceTypeInfo = targetModelAppearanceTypeInfo;
            returnObject.sourceAppearanceTypeInfo = sourceModelAppearanceTypeInfo;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FETCHCOMPONENTNMBRMAPPLD", true))
            {
                dbProvider.Add("@SourceModelAppearanceValue", sourceModelAppearanceTypeInfo);
                dbProvider.Add("@TargetModelAppearanceValue", targetModelAppearanceTypeInfo);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    int sourceComponentNumber = reader.GetInt32("SourceComponentNumber").Value;
                    int targetComponentNumber = reader.GetInt32("TargetComponentNumber").Value;
                    returnObject.buttonMappingList.Add(new KeyValuePair<int, int>(sourceComponentNumber, targetComponentNumber));
                }
            }
            return returnObject;
        }
        /// <summary>
        /// Same steps as CreateNew with a different stored procedure.
        /// </summary>
        public static ButtonMappingInfo CreateNewForPalladiomInternatioal(string targetModelAppearanceTypeInfo, string sourceModelAppearanceTypeInfo)
        {
            ButtonMappingInfo returnObject = new ButtonMappingInfo();
            returnObject.buttonMappingList = new List<KeyValuePair<int, int>>();
            returnObject.targetAppearanceTypeInfo = targetModelAppearanceTypeInfo;
            returnObject.sourceAppearanceTypeInfo = sourceModelAppearanceTypeInfo;
            using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("FETCHCOMPONENTNMBRMAPPLDINTL", true))
            {
                dbProvider.Add("@SourceModelAppearanceValue", sourceModelAppearanceTypeInfo);
                dbProvider.Add("@TargetModelAppearanceValue", targetModelAppearanceTypeInfo);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    int sourceComponentNumber = reader.GetInt32("SourceComponentNumber").Value;
                    int targetComponentNumber = reader.GetInt32("TargetComponentNumber").Value;
                    returnObject.buttonMappingList.Add(new KeyValuePair<int, int>(sourceComponentNumber, targetComponentNumber));
                }
            }
            return returnObject;
        }

        /// <summary>
        /// True when this source button maps to a negative target, so it has no place on the target
        /// appearance. Convert.ToInt32 throws OverflowException above int.MaxValue, and the Single
        /// lookup throws if the number is not in the table exactly once. Example: pair (3,-1) makes
        /// button 3 deletable.
        /// </summary>
        public bool ShouldButtonBeDeleted(uint componentNumber)
        {
            if (GetTargetComponentNumber(Convert.ToInt32(componentNumber)) < 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when this target button maps back to a negative source, so it has no existing
        /// button to come from. Example: pair (-1,4) means button 4 must be created. The same
        /// overflow and lookup exceptions apply.
        /// </summary>
        public bool ShouldButtonBeCreated(uint componentNumber)
        {
            if (GetSourceComponentNumber(Convert.ToInt32(componentNumber)) < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Counts pairs whose target is negative, meaning a source button that would be dropped.
        /// Example: (1,1),(2,-1) gives true, and an empty table gives false. A null list gives
        /// true. Pairs with only a negative source, which are buttons to be created, do not count.
        /// </summary>
        public bool IsProgrammingLost()
        {
            if (ButtonMappingList != null)
            {
                return ((0 < (ButtonMappingList.Count(p=>p.Value <0))) && (ButtonMappingList != null));
            }
            else
                return true;
        }
    }
}
