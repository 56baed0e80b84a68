/*
 * Keeps nullable Guids as text: SetValue writes the Guid's ToString text, or DBNull for null, and
 * Parse reads it back.
 */
using Dapper;
using System.Data;

namespace Belridor.PCDesigner.DatabaseAccessServices.TypeHandlers
{
    public class GuidTypeHandler : SqlMapper.TypeHandler<Guid?>
    {
        public override Guid? Parse(object value)
        {
            var stringValue = value?.ToString();
            if (stringValue == null)
            {
                return default;
            }
            // Text that Guid.Parse does not recognise throws FormatException, so such a row fails
            // the read rather than yielding null.
            var guidValue = Guid.Parse(stringValue);
            return guidValue;
        }

        public override void SetValue(IDbDataParameter parameter, Guid? value)
        {
            if (value == null)
            {
                parameter.Value = System.DBNull.Value;
                return;
            }
            parameter.Value = value.ToString();
        }
    }
}
