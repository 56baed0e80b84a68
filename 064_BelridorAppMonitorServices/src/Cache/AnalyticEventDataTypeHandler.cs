/*
 * Lets Dapper store an AnalyticEventData as one JSON text value and read it back, so the whole
 * event fits in a single database column.
 */
using System;
using System.Data;
using Dapper;
using Belridor.AppMonitorServices.DataObjects;
using Newtonsoft.Json;

namespace Belridor.AppMonitorServices.Cache;

/// <summary>
/// Provides suport for complex object for SQLite database
/// </summary>
public class AnalyticEventDataTypeHandler : SqlMapper.TypeHandler<AnalyticEventData>
{
    public override AnalyticEventData Parse(object value)
    {
        // A database null and a .NET null both come back as a null event, matching how SetValue
        // stores a null event.
        if (value == null || value is DBNull)
            return null;

        // The cast expects the column to hold text; any other value type throws
        // InvalidCastException.
        return JsonConvert.DeserializeObject<AnalyticEventData>((string)value);
    }

    public override void SetValue(IDbDataParameter parameter, AnalyticEventData value)
    {
        if (value == default(AnalyticEventData))
        {
            parameter.Value = DBNull.Value;
        }
        else
        {
            var serialized = JsonConvert.SerializeObject(value);
            parameter.Value = serialized;
        }
    }
}
