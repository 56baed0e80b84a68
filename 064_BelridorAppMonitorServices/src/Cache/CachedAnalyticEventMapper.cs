/*
 * Maps CachedAnalyticEvent to the AnalyticsEvents table for DapperExtensions, with columns matched
 * to properties by AutoMap.
 */
using DapperExtensions.Mapper;
using Belridor.AppMonitorServices.DataObjects;

namespace Belridor.AppMonitorServices.Cache;

/// <summary>
/// Provides support for mapping cached analytic event in database
/// </summary>
public class CachedAnalyticEventMapper : ClassMapper<CachedAnalyticEvent>
{
    public CachedAnalyticEventMapper()
    {
        Table("AnalyticsEvents");
        AutoMap();
    }
}
