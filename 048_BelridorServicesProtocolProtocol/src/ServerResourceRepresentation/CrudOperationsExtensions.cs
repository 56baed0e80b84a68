/*
 * Converts CRUD operation sets to and from the comma-separated protocol text that feature
 * definitions serialize.
 */
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    public static class CrudOperationsExtensions
    {
        /// <summary>
        /// Trims each comma-separated token and ORs in every enum value whose text matches it
        /// exactly; unknown tokens are skipped, so input that matches nothing gives None rather
        /// than null.
        /// </summary>
        public static CrudOperations ParseCrudOperationsIntegrationString(string value)
        {
            string[] operationStrings = value.Split(',');
            CrudOperations ops = CrudOperations.None;
            foreach(string opString in operationStrings)
            {
                foreach (CrudOperations op in System.Enum.GetValues(typeof(CrudOperations)))
                {
                    if (opString.Trim() == op.ToIntegrationString())
                    {
                        ops |= op;
                    }
                }
            }

            return ops;
        }

        public static string ToIntegrationString(this CrudOperations crudOperations)
        {
            return crudOperations.ToString();
        }
    }
}
