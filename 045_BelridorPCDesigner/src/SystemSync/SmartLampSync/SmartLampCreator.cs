/*
 * Creates or reuses the smart-lamp domain object for one matched cloud device, then applies its
 * configured properties. Each step catches its own exceptions and reports them to the diagnostic
 * collector. Creation failures become DomainObjectCreationError and property failures become
 * DomainObjectUpdationError. Properties are applied only when the creation step returns a lamp
 * object.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncFromCloud;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.SmartLampSync;

static class SmartLampCreator
{
    internal static void Create(
        MatchedDeviceData matchedDeviceData,
        IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        var smartLamp = CreateDomainObject(matchedDeviceData, domainObjectLoader, diagnosticCollector);

        if (smartLamp is not null)
        {
            UpdateProperties(matchedDeviceData, diagnosticCollector, smartLamp);
        }
    }

    private static SmartLamp? CreateDomainObject(MatchedDeviceData matchedDeviceData, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        SmartLamp? smartLamp = null;
        try
        {
            // The parent area is required even when the lamp already exists. A missing area
            // throws, is reported below, and leaves smartLamp null.
            var smartLampParent = ObjectSyncHelper.GetParentArea(matchedDeviceData.AreaKey, domainObjectLoader, diagnosticCollector);
            if (smartLampParent is null)
            {
                throw new BelridorException($"Parent Area {matchedDeviceData.AreaKey} is missing for SmartLamp");
            }
            // An existing lamp with this id is reused and keeps its ids. If the id resolves to
            // nothing, or to an object that is not a SmartLamp, the cast gives null and a new lamp
            // is created.
            smartLamp = domainObjectLoader.Fetch(matchedDeviceData.ObjectId, ObjectType.SmartLamp) as SmartLamp;
            if (smartLamp is null)
            {
                var fixtureType = GetSmartLampFixtureTypeFromModelInfo();
                if (fixtureType == SmartLampFixtureType.None)
                {
                    throw new BelridorException($"Unable to determine {nameof(SmartLampFixtureType)} from ModelInfoId: {matchedDeviceData.ModelInfoId}");
                }
                // AddNewSmartLamp runs through the application dispatcher. The delegate assigns
                // the captured local that the null check below reads.
                UtilityFunctions.RunOnApplicationDispatcher(delegate
                {
                    smartLamp = smartLampParent.AddNewSmartLamp(fixtureType, LoadType.Undefined, null);
                });
                if (smartLamp is null)
                {
                    throw new BelridorException($"Failed to create new {ObjectType.SmartLamp} DO");
                }
                // Only a newly created lamp gets the cloud object ids. If this call throws, the
                // catch clears smartLamp, so its properties are not applied.
                smartLamp.UpdateDomainObject(matchedDeviceData.ObjectId, matchedDeviceData.ExtendedObjectId);
            }
        }
        catch (Exception ex)
        {
            diagnosticCollector.AddNonRecoverableError(
                 new SyncingErrors.DomainObjectCreationError(matchedDeviceData, ObjectType.SmartLamp, ex.Message));
            smartLamp = null;
        }
        return smartLamp;
    }

    private static void UpdateProperties(MatchedDeviceData matchedDeviceData, IDiagnosticCollector diagnosticCollector, SmartLamp smartLamp)
    {
        try
        {
            // Null ConfiguredProperties means there is nothing to apply, and no error is reported.
            if (matchedDeviceData.ConfiguredProperties != null)
            {
                LampPolarisProductTranslatorAdapter polarisProductTranslatorAdapter = new LampPolarisProductTranslatorAdapter(new Gulliver.DomainObjects.PolarisProductTranslator.Filters.LampPolarisProductPropertyFilter());
                polarisProductTranslatorAdapter.SetPropertiesFromTranslatorResponse(smartLamp, matchedDeviceData.ConfiguredProperties);
            }
        }
        catch (Exception innerException)
        {
            // The inner exception's message is preferred, looking only one level deep, so an
            // exception that wraps another reports the wrapped one's message.
            var errorMessage = innerException.InnerException == null ? innerException.Message : innerException.InnerException.Message;
            diagnosticCollector.AddNonRecoverableError(
                new SyncingErrors.DomainObjectUpdationError(matchedDeviceData, ObjectType.SmartLamp, errorMessage));
        }
    }

    private static SmartLampFixtureType GetSmartLampFixtureTypeFromModelInfo()
    {
        return SmartLampFixtureType.LightSource;
    }
}
