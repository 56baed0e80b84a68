/*
 * Imports instance data, grouped by object type, into domain objects. For each type, all objects
 * of that type are loaded into the cache first. Each item then has its domain object looked up and
 * is validated. Only items that validate as Valid or ValidWithWarnings are applied through
 * SetInstanceData. An exception while applying an item is caught and recorded on that item's
 * result, so one failure does not stop the batch. The returned list holds one result per input
 * item, in dictionary enumeration order.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    [BelridorLogging]
    public class SystemDataImportService
    {
        private static ILogger<SystemDataImportService> Log => BelridorLogging<SystemDataImportService>.Log;

        public SystemDataImportService() { }

        /// <summary>
        /// Imports the data.
        /// </summary>
        /// <param name="dataToImport">The data to import.</param>
        /// <returns>A List of ImportResult to pass on to the caller</returns>
        public virtual IList<InstanceDataImportResult> Import(Dictionary<ObjectType, IList<InstanceData>> dataToImport)
        {
            // Holds a result for every item, including those that were never imported.
            IList<InstanceDataImportResult> resultList = new List<InstanceDataImportResult>();
            
            // in order to load the caching layer before actually performing the import
            
            foreach (ObjectType instanceDataType in dataToImport.Keys)
            {
                // Called once per type, even when that type's list is empty, so the per-item
                // domain object lookups below can be served from the loaded objects.
                CacheLoader.GetAllObjectsOfType(instanceDataType);
                
                foreach (InstanceData instanceData in dataToImport[instanceDataType])
                {
                    // The per-item method catches exceptions thrown while applying data, so later
                    // items still run after a failure.
                    resultList.Add(Import(instanceData));
                }
            }
            
            return resultList;
        }
        
        /// <summary>
        /// Imports the specified instance data into its domain object.
        /// </summary>
        /// <param name="instanceData">The instance data.</param>
        /// <returns>An InstanceDataImportResult so the caller can handle the final import validation</returns>
        private static InstanceDataImportResult Import(InstanceData instanceData)
        {
            // GetDomainObject and Validate run here, outside the try block, so an exception from
            // either one aborts the whole batch instead of failing a single item.
            InstanceDataImportResult result = new()
            {
                DomainObject = instanceData.GetDomainObject(),
                InstanceData = instanceData,
                DataValidationType = instanceData.Validate(),
                ImportStatus = ImportStatus.NotImported
            };

            // Computed from the initial validation type; replaced by the exception message if the
            // import throws.
            string infoMessage = result.InstanceData.GetInfoMessage(result.DataValidationType);

            // Items that cannot proceed keep ImportStatus.NotImported and are only logged as a
            // warning.
            if (CanProceedToImport(result))
            {
                try
                {
                    // Inside the try, a null domain object fails here and is handled by the
                    // general catch. The dynamic casts that follow pick the SetInstanceData
                    // overload from the runtime types of both objects. If no overload matches, the
                    // binder exception also lands in the general catch.
                    Log.LogInformation("myRoomXC | Import begins for {ObjectType}:{ObjectId} into ObjectID: {DomainObjectId} Path: {DomainObjectPath}",
                        instanceData.ObjectType,
                        instanceData.Id,
                        result.DomainObject.Id,
                        result.DomainObject.Path.FullPathWithoutProcessorSystemName);
                    
                    ((dynamic)result.DomainObject).SetInstanceData((dynamic)result.InstanceData);

                    Log.LogInformation("myRoomXC | Import succeeds for {ObjectType}:{ObjectId}", instanceData.ObjectType, instanceData.Id);
                    
                    // Success is set only after SetInstanceData returns without throwing.
                    result.ImportStatus = ImportStatus.Success;
                }
                catch (PreValidationException bre)
                {
                    // The business-rule catch must come before the general Exception catch,
                    // otherwise it could never be reached. It marks the item with business-rule
                    // errors and uses the exception message as the info message.
                    result.ImportStatus = ImportStatus.Fail;
                    result.DataValidationType = InstanceDataValidationType.BusinessRuleValidationFailed;
                    infoMessage = bre.Message;

                    Log.LogError(
                        bre,
                        "myRoomXC | Failed to import {ObjectType}:{ObjectId} as business rule [{BusinessRulesErrorCode}] failed",
                        instanceData.ObjectType,
                        instanceData.Id,
                        bre.BusinessRulesErrorCodeEnum
                    );
                }
                catch (Exception ex)
                {
                    result.ImportStatus = ImportStatus.Fail;
                    // Any other exception marks the item with exception errors, so the two failure
                    // kinds can be told apart on the confirmation screen.
                    result.DataValidationType = InstanceDataValidationType.Exception;
                    infoMessage = ex.Message;

                    Log.LogError(ex, "myRoomXC | Failed to import {ObjectType}:{ObjectId}", instanceData.ObjectType, instanceData.Id);
                }  
            }

            else
            {
                Log.LogWarning(
                    "myRoomXC | Cannot Import: {ObjectType}:{ObjectId} due to validation error: {DataValidationType} Import status: {ImportStatus}",
                    instanceData.ObjectType,
                    instanceData.Id,
                    result.DataValidationType,
                    result.ImportStatus
                );
            }

            result.InfoMessage = infoMessage;
            return result;
        }

        /// <summary>
        /// Determines whether [can proceed to import] [the specified instance data].
        /// </summary>
        /// <param name="result">The import result holding the instance data.</param>
        /// <returns>
        /// 	<c>true</c> if this instance data can import; otherwise, <c>false</c>.
        /// </returns>
        private static bool CanProceedToImport(InstanceDataImportResult result)
        {
            // Every validation type not listed below returns false. That includes Warning, the
            // value InstanceDataImportResult checks for, so an item validated as Warning is never
            // imported.
            bool canProceedToImport = false;

            switch(result.DataValidationType)
            {
                case InstanceDataValidationType.NoError:
                case InstanceDataValidationType.ValidWithWarnings:
                    canProceedToImport = true;
                    break;
            }
            return canProceedToImport;
        }
    }
}
