/*
 * Runs embedded SQL scripts by splitting them on a marker into pieces and executing each piece in
 * order as its own SqlCommand, either on the conversion connection or on a fresh connection with
 * MARS disabled. Every piece gets the same parameters, the conversion transaction when
 * UseTransaction is set, and the configured command timeout when one is given. One variant returns
 * whether the last piece's scalar result is positive.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

internal class SQLServerConversionScriptProcessor : IConversionScriptProcessor
{
    /// <summary>
    /// Separate pieces let statements that must start a batch in SQL Server, such as CREATE
    /// PROCEDURE, appear within one script.
    /// </summary>
    internal const string scriptDelimiter = "/** Script Delimiter **/";
    public void ProcessResourceScript(IDBConversionInformation sqlConversionInformation,
                                      string resourcePath,
                                      params KeyValuePair<string, object>[] sqlParameters)
    {
        string script = ResourceUtilities.GetSqlScriptFromResourceName(resourcePath);
        this.ProcessResourceScriptPrivate(script, sqlConversionInformation, sqlParameters, sqlConversionInformation.CurrentConnection as SqlConnection);
    }

    private void ProcessResourceScriptPrivate(string script,
                                              IDBConversionInformation sqlConversionInformation,
                                              KeyValuePair<string, object>[] sqlParameters,
                                              SqlConnection connection)
    {
        foreach (var scriptlet in GetScriptletsFromScript(script))
        {
            // A failing piece throws and stops the remaining ones; earlier pieces stay executed
            // unless the caller's transaction is rolled back.
            using (var command = new SqlCommand(scriptlet, connection))
            {
                if (sqlConversionInformation.UseTransaction)
                {
                    command.Transaction = sqlConversionInformation.CurrentTransaction as SqlTransaction;
                }
                if (sqlConversionInformation.CommandTimeout.HasValue)
                {
                    command.CommandTimeout = sqlConversionInformation.CommandTimeout.Value;
                }
                foreach (var sqlParam in sqlParameters)
                {
                    // New SqlParameter objects are built for every piece because one SqlParameter
                    // cannot belong to two commands' parameter collections.
                    command.Parameters.Add(new SqlParameter(sqlParam.Key, sqlParam.Value));
                }
                command.ExecuteNonQuery();
            }
        }
    }

    public void ProcessResourceScriptWithMARSDisabledConnection(IDBConversionInformation sqlConversionInformation,
                                                                string resourcePath,
                                                                params KeyValuePair<string, object>[] sqlParameters)
    {
        string script = ResourceUtilities.GetSqlScriptFromResourceName(resourcePath);

        // The new connection is disposed once all pieces have run or one has thrown.
        using (var newConnection = sqlConversionInformation.CreateNewOpenConnectionWithMARSDisabled() as SqlConnection)
        {
            this.ProcessResourceScriptPrivate(script, sqlConversionInformation, sqlParameters, newConnection);
        }
    }

    public bool ProcessResourceScriptWithReturn(IDBConversionInformation sqlConversionInformation,
                                                        string resourcePath,
                                                        params KeyValuePair<string, object>[] sqlParameters)
    {
        string script = ResourceUtilities.GetSqlScriptFromResourceName(resourcePath);
        long value = 0;
        foreach (var scriptlet in GetScriptletsFromScript(script))
        {
            using (var command = new SqlCommand(scriptlet, sqlConversionInformation.CurrentConnection as SqlConnection))
            {
                if (sqlConversionInformation.UseTransaction)
                {
                    command.Transaction = sqlConversionInformation.CurrentTransaction as SqlTransaction;
                }
                if (sqlConversionInformation.CommandTimeout.HasValue)
                {
                    command.CommandTimeout = sqlConversionInformation.CommandTimeout.Value;
                }
                foreach (var sqlParam in sqlParameters)
                {
                    command.Parameters.Add(new SqlParameter(sqlParam.Key, sqlParam.Value));
                }
                // value is overwritten by each piece, so only the last scalar counts: pieces
                // returning 5 then 0 give false; a null scalar converts to 0, and a script with no
                // pieces returns false.
                value = Convert.ToInt64(command.ExecuteScalar());
            }
        }
        if (value > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private string[] GetScriptletsFromScript(string script)
    {
        // Empty pieces, such as the text after a trailing marker, are dropped, so A, marker, B,
        // marker yields A and B.
        return script.Split(new[] { scriptDelimiter }, StringSplitOptions.RemoveEmptyEntries);
    }
}
