/*
 * Wraps an IDataReader so that SQL Server errors raised while reading are handled. Read retries
 * once after a deadlock by re-running the owning command. Corruption errors from Read or from the
 * wrapping path are logged and turned into the exception built by SqlServerErrorHandler, tagged
 * with the reader's Name. The typed getters look up a column by name, handle DBNull themselves and
 * send an unknown column name through WrapDBException.
 */
using System;
using System.Data;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    [BelridorLogging]
    class SQLServerDataReader : BelridorDataReaderBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Optional. When null, the deadlock retry cannot re-execute anything and DataReader is set
        /// to null.
        /// </summary>
        private readonly SQLServerDBProvider command;

        public SQLServerDataReader(IDataReader dataReader, string name, SQLServerDBProvider command = null)
            : base(dataReader, name)
        { this.command = command; }

        public override bool Read()
        {
            try
            {
                // The deadlock filter is checked first, so error 1205 is retried even if it would
                // also count as corruption. Any other SqlException that is not corruption passes
                // through unchanged.
                return base.Read();
            }
            catch (SqlException e) when (e.Number == 1205)
            {
                // This is the deadlock exception, which means when we call Read, we read the data one setting at a time.
                // As we go through it once, we don't go through it a second time.
                // So just retry it.
                Log.LogError(e);
                System.Threading.Thread.Sleep(1000);
                command?.CloseDataReader();
                DataReader = command?.ExecuteReaderInternal();
                // A deadlock thrown here escapes the handler and is not caught again, so the read
                // is retried at most once.
                return base.Read();
            }
            catch (SqlException e) when (SqlServerErrorHandler.IsCorrupted(e))
            {
                Log.LogError(e);
                throw SqlServerErrorHandler.BuildCorruptionException(e, this.Name);
            }
        }

        protected override Exception WrapDBException(Exception ex)
        {
            var sqlEx = ex as SqlException;
            // Non-SQL errors, such as the IndexOutOfRangeException from the getters, and SQL
            // errors that are not corruption fall through to the base wrapping.
            if (sqlEx != null && SqlServerErrorHandler.IsCorrupted(sqlEx))
            {
                Log.LogError(sqlEx);
                return SqlServerErrorHandler.BuildCorruptionException(sqlEx, this.Name);
            }

            return base.WrapDBException(ex);
        }

        public override bool GetBool(string fieldName)
        {
            try
            {
                object fieldValue = DataReader[fieldName];

                // A null value throws an Information-severity DatabaseException naming the field,
                // which the catch below does not intercept. A stored value of another type fails
                // the cast with InvalidCastException.
                if (fieldValue == DBNull.Value)
                    throw new Gulliver.Infrastructure.DatabaseFramework.DatabaseException(I18NStringKey.DatabaseFrameworkNoValue, ExceptionSeverity.Information, fieldName);

                return (bool)fieldValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw WrapDBException(ex);
            }
        }

        public override Guid GetGuid(string fieldName)
        {
            try
            {
                object fieldValue = DataReader[fieldName];

                if (fieldValue == DBNull.Value)
                    throw new Gulliver.Infrastructure.DatabaseFramework.DatabaseException(I18NStringKey.DatabaseFrameworkNoValue, ExceptionSeverity.Information, fieldName);

                return (Guid)fieldValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw WrapDBException(ex);
            }
        }

        public override Guid? GetNullableGuid(string fieldName, bool returnEmptyWhenNull)
        {
            Guid? newValue = null;
            // With returnEmptyWhenNull true, a null column yields Guid.Empty; with it false, null.
            // A non-null column always yields its own value.
            if (returnEmptyWhenNull)
                newValue = Guid.Empty;

            try
            {
                object fieldValue = DataReader[fieldName];

                if (fieldValue != DBNull.Value)
                    newValue = (Guid)fieldValue;

                return newValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw WrapDBException(ex);
            }
        }
    }
}
