/*
 * Returns the residential panel module counts for a model, but only when the configured product
 * type is a Quantum residential line. Otherwise it returns null. The public entry point gets the
 * rows through a per-model cache of DataTables and converts the first row into a
 * ResiPanelSolution. The rows come from the database the first time a model is asked for. Any
 * failure is logged and reported, and the caller gets null instead of an exception.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class ResiPanelSolutionCalculator : Singleton<ResiPanelSolutionCalculator>
    {
        /// <summary>
        /// The constructor is private, so no code outside this class can create an instance.
        /// </summary>
        private ResiPanelSolutionCalculator()
        {

        }

        /// <summary>
        /// Returns the cached rows for the model, or queries the database when there is no entry.
        /// Errors are logged and rethrown to the caller, which reports them.
        /// </summary>
        private DataRow[] GetResiPanelInfo(uint modelInfoId)
        {
            try
            {
                DataRow[] resiPanelInfoRows = null;
                if (resiPanelInfoDataTable.ContainsKey(modelInfoId))
                {
                    resiPanelInfoRows = resiPanelInfoDataTable[modelInfoId].Select();
                }
                // A cached table with no rows counts as a miss, so a model with no database rows
                // is queried again on every call.
                if (resiPanelInfoRows == null || (resiPanelInfoRows.Any()) == false)
                {
                    resiPanelInfoRows = LoadResiPanel(modelInfoId);
                }
                return resiPanelInfoRows;

            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                throw;
            }
        }

        private DataRow[] LoadResiPanel(uint modelInfoId)
        {

            DataTable resiPanelInfoTable = new DataTable();
            // The columns are declared as Int32 before loading, so the typed Field<int> reads in
            // the row conversion match the column types.
            resiPanelInfoTable.Columns.Add(ResiPanelInfoIDColumn, typeof(System.Int32));
            resiPanelInfoTable.Columns.Add(ModelInfoIDColumn, typeof(System.Int32));
            resiPanelInfoTable.Columns.Add(ESNModuleCountColumn, typeof(System.Int32));
            resiPanelInfoTable.Columns.Add(ControlModuleCountColumn, typeof(System.Int32));
            resiPanelInfoTable.Columns.Add(PSModuleCountColumn, typeof(System.Int32));
            resiPanelInfoTable.Columns.Add(WLBModuleCountColumn, typeof(System.Int32));

            using (IDBProvider provider = DataAccessManager.NewModelInfoDataSetProvider("SEL_ResiPanelInfo"))
            {
                // The model id is passed as an int, matching the Int32 column type for the same
                // id.
                Dictionary<string, object> parameterList = new Dictionary<string, object> { { "INPMODELINFOID", (int)modelInfoId } };
                provider.LoadDataTable(resiPanelInfoTable, parameterList);
            }
            // Replaces an existing entry, such as an empty table from an earlier load, so the
            // cache holds one table per model id.
            if (resiPanelInfoDataTable.ContainsKey(modelInfoId))
            {
                resiPanelInfoDataTable[modelInfoId] = resiPanelInfoTable;
            }
            else
            {
                resiPanelInfoDataTable.Add(modelInfoId, resiPanelInfoTable);

            }
            return resiPanelInfoTable.Select();
        }

        internal ResiPanelSolution GetResiPanelSolution(uint modelInfoId)
        {
            try
            {
                ResiPanelSolution resiPanelSolution = null;
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                {
                    DataRow resiPanelInfo = null;
                    // Only the first row is used. With no rows, FirstOrDefault gives null, the
                    // conversion below then throws, and the catch returns null.
                    resiPanelInfo = GetResiPanelInfo(modelInfoId).FirstOrDefault();
                    resiPanelSolution = GetResiPanelSolution(resiPanelInfo);
                }
                return resiPanelSolution;
            }
            catch (Exception exception)
            {
                Log.LogError(exception);
                // The error is reported as non-fatal, with the model id in the message, and then
                // swallowed, so callers see only a null result.
                DaldeVoUtilities.ReportCrash(new BelridorNonFatalException($"Error occured while getting the ResiPanelSolution info for modelInfoId :{modelInfoId}", exception));
                return null;
            }
        }


        /// <summary>
        /// Each count is read as an int and cast to uint to fit the solution's properties.
        /// </summary>
        private ResiPanelSolution GetResiPanelSolution(DataRow row)
        {
            return new ResiPanelSolution
            {
                ResiPanelInfoId = row.Field<int>(ResiPanelInfoIDColumn),
                ModelInfoId = (uint)row.Field<int>(ModelInfoIDColumn),
                ESNModuleCount = (uint)row.Field<int>(ESNModuleCountColumn),
                ControlModuleCount = (uint)row.Field<int>(ControlModuleCountColumn),
                PSModuleCount = (uint)row.Field<int>(PSModuleCountColumn),
                WLBModuleCount = (uint)row.Field<int>(WLBModuleCountColumn)
            };
        }


        private const string ResiPanelInfoIDColumn = "RESIPANELINFOID";
        private const string ModelInfoIDColumn = "MODELINFOID";
        private const string ESNModuleCountColumn = "ESNMODULECOUNT";
        private const string ControlModuleCountColumn = "CONTROLMODULECOUNT";
        private const string PSModuleCountColumn = "PSMODULECOUNT";
        private const string WLBModuleCountColumn = "WLBMODULECOUNT";
        /// <summary>
        /// Keyed by model id, and never cleared by the code here, so a loaded table stays in the
        /// cache for the life of the instance.
        /// </summary>
        private readonly Dictionary<uint, DataTable> resiPanelInfoDataTable = new Dictionary<uint, DataTable>();
        private static Microsoft.Extensions.Logging.ILogger<ResiPanelSolutionCalculator> Log => BelridorLogging<ResiPanelSolutionCalculator>.Log;
    }
}
