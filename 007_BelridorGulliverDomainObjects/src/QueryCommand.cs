/*
 * Runs a report stored procedure with a filter string and returns its rows as a DataTable, and
 * separately writes rows into tblData, either one row or a large generated series. Queries go
 * through the public executeQueryDelegate, which the constructor points at
 * ExecuteQueryInQueryCommand. The procedure name and filter given to the constructor are its only
 * inputs besides the connection string. Each call opens its own connection and closes it at the
 * end, and the query path logs its start, end and duration at debug level.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Executes a report stored procedure against the database,
    /// passing a filter clause (WHERE syntax) as a parameter.
    /// </summary>
    [BelridorLogging]
    public class QueryCommand
    {
        /// <summary>
        /// The raw database connection established for the current execution.
        /// </summary>
        private SqlConnection sqlConn;

        /// <summary>
        /// Filter expression criteria passed to the database stored procedure.
        /// </summary>
        private string whereClause;

        /// <summary>
        /// The name of the stored procedure to execute.
        /// </summary>
        private string reportCategoryName;

        /// <summary>
        /// Tracks timestamp boundaries.
        /// </summary>
        private DateTime startQuery, endQuery;

        /// <summary>
        /// A callback method delegate wrapping stored procedure execution.
        /// </summary>
        public ExecuteQueryDelegate executeQueryDelegate;

        /// <summary>
        /// Delegate template definition for the query execution callback.
        /// </summary>
        public delegate DataTable ExecuteQueryDelegate(string connString);

        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static ILogger<QueryCommand> Log
        {
            get
            {
                return BelridorLogging<QueryCommand>.Log;
            }
        }

        /// <summary>
        /// Constructs a QueryCommand instance tied to a specific data filter query and report target.
        /// </summary>
        /// <param name="queryCommandWhereClause">The SQL filter criteria string.</param>
        /// <param name="reportCategoryName">The stored procedure name.</param>
        public QueryCommand(string queryCommandWhereClause, string reportCategoryName)
        {
            // Callers run the query by invoking this delegate with a connection string; the
            // procedure name and filter come from the fields set below.
            this.executeQueryDelegate = new ExecuteQueryDelegate(ExecuteQueryInQueryCommand);
            this.whereClause = queryCommandWhereClause;
            this.reportCategoryName = reportCategoryName;
        }

        /// <summary>
        /// Inserts a single data row into tblData.
        /// </summary>
        public static void InsertDataForLoadShedding(string connString, int ObjectID, int propertyID, long timeStamp, float value)
        {
            // Static and independent of any instance; each call opens a new connection for a
            // single row.
            SqlConnection conn = new SqlConnection(connString);
            conn.Open();
            try
            {

            SqlCommand command;

            // VALUES lists the four parameters without column names, so they fill tblData's
            // columns in the table's own order.
            command = new SqlCommand("INSERT INTO tblData VALUES(@ObjectID,@PropertyID,@TimeStamp,@Value)", conn);
            command.Parameters.AddWithValue("@ObjectID", ObjectID);
            command.Parameters.AddWithValue("@PropertyID", propertyID);
            command.Parameters.AddWithValue("@TimeStamp", timeStamp);
            command.Parameters.AddWithValue("@Value", value);
            command.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Generates sample time series rows in tblData for a range of object IDs.
        /// </summary>
        public void InsertData(string connString)
        {
            // The field is reassigned here and again by each query run, so it refers to the latest
            // connection opened by this instance.
            sqlConn = new SqlConnection(connString);

            sqlConn.Open();
            try
            {

            SqlCommand command;
            string insertQuery = "INSERT INTO tblData VALUES(@ObjectID,@PropertyID,@TimeStamp,@Value)";

            int objID = 0;
            int parID = 0;
            // time starts at a multiple of 60 and is never reset, so each object gets the next 60
            // units: 30001500 to 30001560 for the first, 30001560 to 30001620 for the second,
            // ending at 150001500 after two million objects, within int range.
            int time = 30001500;
            // Each value toggles on every write and keeps its state across objects: property 1
            // gives 60, 50, 60 and so on, property 2 gives 240, 120, property 3 gives 200, 100.
            int valNullLimit1 = 50;
            int valNullLimit2 = 120;
            int valNullLimit3 = 100;

            // Covers ObjectIDs 100 through 2000099, two million objects.
            for (objID = 100; objID < 2000100; objID++)
            {
                do
                {
                    time = time + 15;
                    // Each step adds 15 to a multiple of 15, so this test always holds and
                    // property 1 gets a row every step, four per object.
                    if ((time % 15) == 0)
                    {
                        parID = 1;
                        valNullLimit1 = ((valNullLimit1 == 50) ? 60 : 50);

                        command = new SqlCommand(insertQuery, sqlConn);
                        command.Parameters.AddWithValue("@ObjectID", objID);
                        command.Parameters.AddWithValue("@PropertyID", parID);
                        command.Parameters.AddWithValue("@TimeStamp", time);
                        command.Parameters.AddWithValue("@Value", valNullLimit1);
                        command.ExecuteNonQuery();
                    }
                    // Holds on every second step, for the first object at 30001530 and 30001560,
                    // giving two property 2 rows per object.
                    if ((time % 30) == 0)
                    {
                        parID = 2;
                        valNullLimit2 = ((valNullLimit2 == 120) ? 240 : 120);

                        command = new SqlCommand(insertQuery, sqlConn);
                        command.Parameters.AddWithValue("@ObjectID", objID);
                        command.Parameters.AddWithValue("@PropertyID", parID);
                        command.Parameters.AddWithValue("@TimeStamp", time);
                        command.Parameters.AddWithValue("@Value", valNullLimit2);
                        command.ExecuteNonQuery();
                    }
                }
                while ((time % 60) != 0);

                // The do-while stops at the first time divisible by 60, so property 3 gets exactly
                // one row per object, stamped with that same time after the property 1 and 2 rows.
                parID = 3;
                valNullLimit3 = ((valNullLimit3 == 100) ? 200 : 100);

                command = new SqlCommand(insertQuery, sqlConn);
                command.Parameters.AddWithValue("@ObjectID", objID);
                command.Parameters.AddWithValue("@PropertyID", parID);
                command.Parameters.AddWithValue("@TimeStamp", time);
                command.Parameters.AddWithValue("@Value", valNullLimit3);
                command.ExecuteNonQuery();
            }
            }
            finally
            {
                sqlConn.Close();
            }
        }

        /// <summary>
        /// Delegate callback body implementation. Runs the stored procedure with the filter parameter,
        /// fills a data table and logs timing information.
        /// </summary>
        /// <param name="connString">Database connection string.</param>
        /// <returns>In-memory resultset table representing extracted records.</returns>
        private System.Data.DataTable ExecuteQueryInQueryCommand(string connString)
        {
            // The start time is kept in a field and paired with endQuery below for the logged
            // duration.
            this.startQuery = DateTime.Now;
            Log.LogDebug("Thread Start @ : " + this.startQuery.ToLongTimeString());

            sqlConn = new SqlConnection(connString);
            sqlConn.Open();
            System.Data.DataTable result = new System.Data.DataTable();
            try
            {

            // reportCategoryName is run as a stored procedure, not as SQL text; CommandTimeout is
            // in seconds, so 7000 allows close to two hours.
            SqlCommand myCommand = new SqlCommand(this.reportCategoryName, sqlConn)
            {
                CommandTimeout = 7000,
                CommandType = System.Data.CommandType.StoredProcedure
            };
            // The filter is sent as the value of @WhereClause; how it is applied is left to the
            // stored procedure.
            myCommand.Parameters.AddWithValue("@WhereClause", this.whereClause);

            SqlDataAdapter sqlDA = new SqlDataAdapter(myCommand);
            // Fill on an already open connection loads the returned rows into result and leaves
            // the connection open, which is why Close follows.
            sqlDA.Fill(result);
            }
            finally
            {
                sqlConn.Close();
            }

            this.endQuery = DateTime.Now;
            // For example, a fill taking 2.5 seconds logs "Query Time : 2.5 seconds".
            TimeSpan spanForQuery = endQuery - startQuery;
            Log.LogDebug("Query Time : " + spanForQuery.TotalSeconds.ToString() + " seconds");

            string endTimeString = endQuery.ToLongTimeString();
            Log.LogDebug("Thread End @ : " + endTimeString);
            return result;
        }
    }
}
