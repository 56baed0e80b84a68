/*
 * Helpers for model views: a processor deletion check, the chroma zones of an area that support
 * natural show programming, and lookups from an object id or href to a cached model view. An href
 * lookup takes the last '/'-separated segment as the id. It then tries the device model view types
 * in a fixed order and falls back to a smart lamp model view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public static class ModelViewExtensionMethods
{
    public static bool ShouldDeactivateBeforeDeletion(this ProcessorModelView processor)
    {
        return processor.Processor.ShouldDeactivateBeforeDeletion();
    }

    public static IEnumerable<ZoneModelView> GetNaturalShowZones(this AreaModelView areaModelView)
    {
        // OfType keeps only chroma zones, so other zone model views are never returned.
        return areaModelView.ZoneModelViewCollection.OfType<ChromaZoneModelView>().Where(zoneMV => zoneMV.Zone.DoesSupportNaturalShowProgramming);
    }

    /// <summary>
    /// Example: "/devices/42" gives 42. A null href, a trailing slash (empty last segment), "abc",
    /// "-1" or a number above uint.MaxValue all give null.
    /// </summary>
    public static uint? GetIdFromHref(this string href)
    {
        string idString = href?.Split('/').LastOrDefault();
        if (string.IsNullOrEmpty(idString) || !uint.TryParse(idString, out uint id))
        {
            return null;
        }
        return id;
    }

    public static DomainObjectModelViewBase GetDomainObjectModelViewBase(this string href)
    {
        uint? id = GetIdFromHref(href);
        if(id == null)
        {
            return null;
        }
        return GetDomainObjectModelViewBase(id);
    }

    public static DomainObjectModelViewBase GetDomainObjectModelViewBase(this uint? objectId)
    {
        DomainObjectModelViewBase domainObjectModelViewBase = null;
        if (objectId.HasValue)
        {
            // Device model views are tried first; the smart lamp lookup runs only when none of
            // them matches.
            domainObjectModelViewBase = GetDeviceModelViewBase(objectId);
            if (domainObjectModelViewBase == null)
            {
                domainObjectModelViewBase = ModelViewCache.GetModelView(objectId.Value, typeof(SmartLampModelView)) as SmartLampModelView;
            }
        }
        return domainObjectModelViewBase;
    }

    /// <summary>
    /// Asks the cache for the id under each device model view type in turn and keeps the first
    /// result that is a DeviceModelViewBase. A null id returns null.
    /// </summary>
    public static DeviceModelViewBase GetDeviceModelViewBase(this uint? objectId)
    {
        DeviceModelViewBase deviceMV = null;
        if (objectId.HasValue)
        {
            deviceMV = ModelViewCache.GetModelView(objectId.Value, typeof(EnclosureDeviceModelView)) as DeviceModelViewBase;

            if (deviceMV == null)
            {
                deviceMV = ModelViewCache.GetModelView(objectId.Value, typeof(ControlStationDeviceModelView)) as DeviceModelViewBase;
            }
            if (deviceMV == null)
            {
                deviceMV = ModelViewCache.GetModelView(objectId.Value, typeof(DynamicKeypadModelView)) as DeviceModelViewBase;
            }
            if (deviceMV == null)
            {
                deviceMV = ModelViewCache.GetModelView(objectId.Value, typeof(SliderControlStationDeviceModelView)) as DeviceModelViewBase;
            }
        }
        return deviceMV;
    }
}
