/*
 * Shared steps that SQL Server conversions call on the conversion connection: dropping every
 * default constraint an embedded query lists, dropping the default constraint of one given table
 * and column, adding faceplate system-group colors, and listing the CCP panels returned by
 * sel_WrongCCPPanels. Commands join the conversion transaction where one is in use. The panel
 * check builds a localized message with one line per panel and throws
 * DatabaseConversionFailedException when any row exists, after logging the timeouts and passing
 * the error to ExceptionProcessor as critical.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.Exceptions;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion
{
    [BelridorLogging]
    public static partial class ConversionCommon
    {
        private const string resourcePathPrefixCommon = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion.Common.UpdateScripts.";
        /// <summary>
        /// Version text placed in the wrong-panel message: this one when IsQuantumProduct is true,
        /// lastLDVersionHavingWrongCCPPanels otherwise.
        /// </summary>
        private const string quantumVersionhavingWrongCCPPanels = "3.0";
        private const string lastLDVersionHavingWrongCCPPanels = "8.0";

        /// <summary>
        /// Reads every name pair first and closes the reader before dropping anything, because a
        /// connection without MARS cannot run another command while a reader is open on it. An
        /// empty result drops nothing.
        /// </summary>
        internal static void DropDefaultConstraints(IDBConversionInformation sqlConversionInformation)
        {
            SqlCommand sqlCmd = new SqlCommand(ResourceUtilities.GetSqlScriptFromResourceName($"{resourcePathPrefixCommon}SelectDefaultConstraintNames.sql"),
                                               sqlConversionInformation.CurrentConnection as SqlConnection);
            if (sqlConversionInformation.UseTransaction)
            {
                sqlCmd.Transaction = sqlConversionInformation.CurrentTransaction as SqlTransaction;
            }
            SqlDataReader dr = sqlCmd.ExecuteReader();
            List<string> lstTable = new List<string>();
            List<string> lstColumn = new List<string>();
            while (dr.Read())
            {
                // lstColumn holds the DefaultName values and lstTable the TableName values; index
                // i in both lists describes one constraint, so they must be filled together.
                lstColumn.Add(dr["DefaultName"].ToString());
                lstTable.Add(dr["TableName"].ToString());
            }
            dr.Close();
            for (int i = 0; i < lstTable.Count; i++)
            {
                // Table and constraint names cannot be passed as SQL parameters, so the statement
                // is built on the server with QUOTENAME around the parameter values and run with
                // EXEC; table Panel and constraint DF_X give ALTER TABLE [Panel] DROP CONSTRAINT
                // [DF_X].
                SqlCommand cmddrop = new SqlCommand("DECLARE @sql nvarchar(max) = N'ALTER TABLE ' + QUOTENAME(@TableName) + N' DROP CONSTRAINT ' + QUOTENAME(@DefaultName); EXEC (@sql)", sqlConversionInformation.CurrentConnection as SqlConnection);
                if (sqlConversionInformation.UseTransaction)
                {
                    cmddrop.Transaction = sqlConversionInformation.CurrentTransaction as SqlTransaction;
                }
                cmddrop.Parameters.Add(new SqlParameter("@TableName", lstTable[i]));
                cmddrop.Parameters.Add(new SqlParameter("@DefaultName", lstColumn[i]));
                cmddrop.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the setup script, reads panels through the sel_WrongCCPPanels provider, then runs
        /// the drop script; it throws only when at least one row came back, so an empty result
        /// returns normally.
        /// </summary>
        internal static void ShowExceptionMessageForWrongCCPPanels(IDBConversionInformation sqlConversionInformation)
        {
            try
            {
                bool hasWrongPanels = false;
                StringBuilder exceptionInfo = new StringBuilder();

                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{resourcePathPrefixCommon}SelectWrongCCPPanels.sql");
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_WrongCCPPanels"))
                {
                    IBelridorDataReader dataReader = dbProvider.ExecuteReader();
                    string versionNumber = GulliverConfiguration.Instance.ProductType.IsQuantumProduct() ?
                                                    quantumVersionhavingWrongCCPPanels :
                                                    lastLDVersionHavingWrongCCPPanels;

                    exceptionInfo.Append(I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.ErrorConvertingPanelList, versionNumber));
                    while (dataReader.Read())
                    {
                        // Each row goes on its own line as floor, area and panel joined by the
                        // localized comma; a null or empty floor is left out with its delimiter,
                        // so area Lobby and panel P1 give Lobby, the delimiter, then P1.
                        exceptionInfo.AppendLine();
                        string delimeter = I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.Comma);
                        hasWrongPanels = true;
                        string floorName = dataReader.GetString("FloorName");
                        if (!string.IsNullOrEmpty(floorName))
                        {
                            exceptionInfo.Append(floorName);
                            exceptionInfo.Append(delimeter);
                        }
                        exceptionInfo.Append(dataReader.GetString("AreaName"));
                        exceptionInfo.Append(delimeter);
                        exceptionInfo.Append(dataReader.GetString("PanelName"));
                    }
                }
                // Runs whether or not panels were found, but is skipped if anything before it
                // threw.
                ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{resourcePathPrefixCommon}DropWrongCCPPanelsSP.sql");
                if (hasWrongPanels)
                {
                    // The closing description is built from the designer-software name and the
                    // broken-panels table reference, and is appended after the panel lines.
                    string brokenPanels = I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.BrokenCCPPanelsTableRef);
                    string designerSoftware = I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.DesignerSoftware);
                    string errorDescription = I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.CCPErrorConversionDescription, designerSoftware, brokenPanels);
                    exceptionInfo.AppendLine();
                    exceptionInfo.Append(errorDescription);
                    throw new DatabaseConversionFailedException(exceptionInfo.ToString());
                }
            }
            catch (Exception e)
            {
                // Also catches the DatabaseConversionFailedException thrown above, so every
                // failure logs both timeouts, is processed as critical and is rethrown with its
                // stack kept; an unset CommandTimeout logs as empty text.
                Log.LogInformation("Sql Conversion Information: Timeout: {CommandTimeout}", sqlConversionInformation.CommandTimeout.ToString());
                Log.LogInformation("Sql Conversion Information: CurrentConnection Timeout: {ConnectionTimeout}", sqlConversionInformation.CurrentConnection.ConnectionTimeout.ToString());
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.Critical);
                throw;
            }
        }

        /// <summary>
        /// Runs the embedded script directly; unlike the upgrade steps it reports no completed
        /// step.
        /// </summary>
        internal static void AddFaceplateSystemGroupColors(IDBConversionInformation sqlConversionInformation)
        {
            ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation, $"{resourcePathPrefixCommon}AddFaceplateSystemGroupColors.sql");
        }

        /// <summary>
        /// Runs the embedded script with TableName and ColumnName parameters through a
        /// provider-neutral IDbCommand; the transaction is set to CurrentTransaction whether or not
        /// UseTransaction is set, and the default command timeout applies.
        /// </summary>
        internal static void DeleteDefaultConstraintOnAGivenTableForAGivenColumn(IDBConversionInformation sqlConversionInformation,
                                                                                 string tableName, string columnName)
        {
            var script = ResourceUtilities.GetSqlScriptFromResourceName($"{resourcePathPrefixCommon}DeleteDefaultConstraintOnAGivenTableForAGivenColumn.sql");
            using (IDbCommand command = sqlConversionInformation.CurrentConnection.CreateCommand())
            {
                command.Transaction = sqlConversionInformation.CurrentTransaction;
                command.CommandText = script;
                command.CommandType = CommandType.Text;

                var tableNameParam = command.CreateParameter();
                tableNameParam.ParameterName = "TableName";
                tableNameParam.Value = tableName;
                command.Parameters.Add(tableNameParam);

                var columnNameParam = command.CreateParameter();
                columnNameParam.ParameterName = "ColumnName";
                columnNameParam.Value = columnName;
                command.Parameters.Add(columnNameParam);

                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Logger used by the catch block in ShowExceptionMessageForWrongCCPPanels.
        /// </summary>
        private class LogT { }
        private static ILogger<ConversionCommon.LogT> Log => BelridorLogging<ConversionCommon.LogT>.Log;
    }
}
