/*
 * Copies every parameter of one SqlCommand onto another as new SqlParameter objects that keep the
 * name, SqlDbType and direction.
 */
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    public static class SqlCommandExtension
    {
        public static void CopyParameters(this SqlCommand toCommand, SqlCommand fromCommand)
        {
            foreach (SqlParameter parameter in fromCommand.Parameters)
            {
                SqlParameter toCommandParameter = new SqlParameter(parameter.ParameterName, parameter.SqlDbType);
                toCommandParameter.Direction = parameter.Direction;
                // Only Input and InputOutput parameters take the source value; Output and
                // ReturnValue parameters are added without one, so results from the source command
                // are never carried over.
                if (toCommandParameter.Direction == ParameterDirection.Input ||
                    toCommandParameter.Direction == ParameterDirection.InputOutput)
                {
                    toCommandParameter.Value = parameter.Value;
                }
                toCommand.Parameters.Add(toCommandParameter);
            }
        }
    }
}
