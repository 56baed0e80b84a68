/*
 * Collects the monitoring services valid for the current product type by scanning the executing
 * assembly for non-interface types that implement IMonitorService, and the scan runs only when the
 * result is enumerated.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.Services
{
    public static class ExternalServices
    {
        public static IEnumerable<IMonitorService> GetAllExternalServicesForCurrentProductType()
        {
            var types = Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => !t.IsInterface && t.GetInterfaces().Contains(typeof(IMonitorService)) && ValidProductTypesAttribute.IsValidForCurrentProductType(t));

            foreach (var item in types)
            {
                // A matching type that lacks a public static Instance property yields null rather
                // than being skipped.
                yield return item.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as IMonitorService;
            }
        }
    }
}
