/*
 * Detects object id clashes during processor sync, where an id already belongs to an object of
 * another type. One check looks only inside the incoming modification set and pairs entries by id.
 * The other asks the domain object factory whether any creatable type other than the incoming one
 * already holds that id, and logs every hit. Both return true on any clash and leave the
 * resolution to the caller. The type lists are rebuilt on every call, so callers may change them
 * freely.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Factory;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.SystemSyncUtils;

[BelridorLogging]
public static class ProcessorSyncingDuplicateObjectHandler
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// These are the types probed by DoesDuplicateObjectExistInGui, so a type missing here is never
    /// checked for an id clash in the app's own database.
    /// </summary>
    public static IList<ObjectType> GetObjectTypesCreatableInApp()
    {
        return new List<ObjectType>
        {
            ObjectType.Load,
            ObjectType.LoadGroup,
            ObjectType.Keypad,
            ObjectType.BELRIDOR_CLOUD_LPD_DEVICE,
            ObjectType.ShadeZone,
            ObjectType.TimeClock,
            ObjectType.TimeClockEvent,
            ObjectType.Zone,
            ObjectType.HVAC_SYSTEM,
            ObjectType.Sensor,
            ObjectType.THERMOSTAT,
            ObjectType.HVAC_OVERRIDE_SCHEDULING_LPD,
            ObjectType.GENERIC_DEVICE,
            ObjectType.Button
        };
    }

    /// <summary>
    /// This is a wider set than the creatable types: it adds component, scene, driver, task button,
    /// auto-detected and phantom types, but not LOAD.
    /// </summary>
    public static IList<ObjectType> GetMockObjectTypesToFilterDuplicates()
    {
        return new List<ObjectType>
        {
            ObjectType.ShadeZone,
            ObjectType.TimeClock,
            ObjectType.TimeClockEvent,
            ObjectType.BELRIDOR_CLOUD_LPD_DEVICE,
            ObjectType.HVAC_SYSTEM,
            ObjectType.Zone,
            ObjectType.Keypad,
            ObjectType.LoadGroup,
            ObjectType.Component,
            ObjectType.DEVICE_ASSIGNABLE_COMPONENT,
            ObjectType.Button,
            ObjectType.Sensor,
            ObjectType.HVAC_OVERRIDE_SCHEDULING_LPD,
            ObjectType.GENERIC_DEVICE,
            ObjectType.THERMOSTAT,
            ObjectType.Scene,
            ObjectType.OMNI_DRIVER,
            ObjectType.TASK_BUTTON,
            ObjectType.AUTO_DETECTED_DEVICE,
            ObjectType.PhantomKeypad,
            ObjectType.PhantomButton
        };
    }

    public static bool DoesDuplicateObjectExistInDbModifications(
        IEnumerable<(ObjectType, uint)> dbModifications)
    {
        // This is a self-join on id, so every entry pairs with itself and with each other entry of
        // equal id. Only two entries with one id and different types give true. For example,
        // (LOAD, 5) with (ZONE, 5) is a clash, but (LOAD, 5) twice is not.
        return dbModifications.Join(dbModifications, data1 => data1.Item2, data2 => data2.Item2, (data1, data2) => new { data1, data2 })
            .Any(r => r.data1.Item2 == r.data2.Item2 && r.data1.Item1 != r.data2.Item1);

    }

    public static bool DoesDuplicateObjectExistInGui((uint Id, ObjectType ObjectType) createModificationObject)
    {
        // The query is lazy, so the factory lookups run once for Any and again for the logging
        // loop.
        var matchingDomainObjects = GetObjectTypesCreatableInApp()
            .Except(new[] { createModificationObject.ObjectType })
            .Select(objectType => DomainObjectFactory.GetDomainObjectOfCreatableObjects(objectType, createModificationObject.Id))
            .Where(domainObject => domainObject is not null && domainObject!.ObjectType != createModificationObject.ObjectType);

        if (matchingDomainObjects.Any())
        {
            foreach (var domainObject in matchingDomainObjects)
            {
                Log.LogInformation(
                    "Duplicate ObjectId found in GUI database. DatabaseModificationsDBData ObjectType - {DBObjectType}, GUI object type - {GUIObjectType}, GUI object Id - {GUIObjectId}",
                    createModificationObject.ObjectType, domainObject?.ObjectType, domainObject?.Id);
            }
            return true;
        }

        return false;
    }
}
