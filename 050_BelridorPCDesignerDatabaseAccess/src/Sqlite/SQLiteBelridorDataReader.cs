/*
 * Reads SQLite column values by name from the reader held by the base class, turning integer flags
 * into bool and stored identifiers into Guid. Each getter first looks the field up and handles
 * DBNull. An unknown field name raises IndexOutOfRangeException, which is passed to the inherited
 * WrapDBException and its result is thrown. Both Guid getters build their value from the bytes
 * returned by ObjectToByteArray.
 */
using System.Data;

namespace Belridor.PCDesigner.DatabaseAccessServices.Sqlite
{
    public class SQLiteBelridorDataReader : BelridorDataReaderBase
    {
        public SQLiteBelridorDataReader(IDataReader dataReader) : base(dataReader)
        {
        }

        public SQLiteBelridorDataReader(IDataReader dataReader, string name) : base(dataReader, name)
        {
        }

        public override bool GetBool(string fieldName)
        {
            object value;
            try
            {
                value = DataReader[fieldName];
                if (value == DBNull.Value)
                {
                    // Only IndexOutOfRangeException is caught, so this DataException leaves the
                    // method unwrapped.
                    throw new DataException("Database contains null value in field " + fieldName + ".");
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                throw WrapDBException(ex);
            }
            // The conversion sits outside the try, so its failures are not wrapped; 0 gives false
            // and any other integer, e.g. 1 or -1, gives true.
            var bv = Convert.ToInt32(value);
            return bv != 0;
        }

        public override Guid GetGuid(string fieldName)
        {
            try
            {
                object dbValue = DataReader[fieldName];
                if (dbValue == DBNull.Value)
                {
                    throw new DataException("Database contains null value in field " + fieldName + ".");
                }
                return new Guid(ObjectToByteArray(dbValue));
            }
            catch (IndexOutOfRangeException ex)
            {
                throw WrapDBException(ex);
            }
        }

        public override Guid? GetNullableGuid(string fieldName, bool returnEmptyWhenNull)
        {
            // With returnEmptyWhenNull set, a DBNull field yields Guid.Empty instead of null; a
            // stored value always replaces either default below.
            Guid? guidValue = null;
            if (returnEmptyWhenNull)
                guidValue = Guid.Empty;

            try
            {
                object dbValue = DataReader[fieldName];
                if (dbValue != DBNull.Value)
                {
                    guidValue = new Guid(ObjectToByteArray(dbValue));
                }
                return guidValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw WrapDBException(ex);
            }
        }
        /// <summary>
        /// Converts the given object to its raw bytes and returns them in a byte[].
        /// </summary>
        private static byte[] ObjectToByteArray(object obj)
        {
            if (obj is byte[] bytes)
            {
                return bytes;
            }
            if (obj is Guid guid)
            {
                return guid.ToByteArray();
            }
            return Array.Empty<byte>();
        }
    }
}
