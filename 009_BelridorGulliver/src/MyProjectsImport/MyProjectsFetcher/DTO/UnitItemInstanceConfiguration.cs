/*
 * Holds configuration selections as string key to string value pairs.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public class UnitItemInstanceConfiguration
    {
        public Dictionary<string, string> Selections { get; set; }
    }
}
