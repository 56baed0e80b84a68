/*
 * Runs an embedded SQL resource against the conversion's current connection. It splits the script
 * on a delimiter comment and executes each piece as its own non-query command, in file order. Only
 * the plain variant is implemented; the MARS-disabled and value-returning variants throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System.Data;

namespace Belridor.Gulliver.Conversion.SQLite
{
    class SQLiteConversionScriptProcessor : IConversionScriptProcessor
    {
        /// <summary>
        /// Script resources must separate statements with exactly this text, matched literally and
        /// case-sensitively.
        /// </summary>
        private const string scriptDelimiter = "/** Script Delimiter **/";
        public void ProcessResourceScript(IDBConversionInformation sqlConversionInformation, string resourcePath,params KeyValuePair<string, object>[] sqlParameters)
        {
            string conversionScript = ResourceUtilities.GetSqlScriptFromResourceName(resourcePath);
            string[] scripts = GetScriptletsFromScript(conversionScript);
            foreach (string script in scripts)
            {
                // Uses the connection the caller already opened, so this must run inside the open
                // connection set up by the conversion algorithm; a failing piece throws and the
                // pieces after it never run.
                using (IDbCommand command = sqlConversionInformation.CurrentConnection.CreateCommand())
                {
                    command.CommandText = script;
                    command.ExecuteNonQuery();
                }
            }
        }

        public void ProcessResourceScriptWithMARSDisabledConnection(IDBConversionInformation sqlConversionInformation, string resourcePath, params KeyValuePair<string, object>[] sqlParameters)
        {
            throw new NotSupportedException();
        }

        public bool ProcessResourceScriptWithReturn(IDBConversionInformation sqlConversionInformation, string resourcePath, params KeyValuePair<string, object>[] sqlParameters)
        {
            throw new NotSupportedException();
        }

        string[] GetScriptletsFromScript(string script)
        {
            // RemoveEmptyEntries drops only zero-length pieces, so a leading delimiter or two
            // delimiters in a row add no command, but whitespace between delimiters still yields
            // an entry.
            return script.Split(new string[] { scriptDelimiter }, StringSplitOptions.RemoveEmptyEntries);
        }

    }
}
