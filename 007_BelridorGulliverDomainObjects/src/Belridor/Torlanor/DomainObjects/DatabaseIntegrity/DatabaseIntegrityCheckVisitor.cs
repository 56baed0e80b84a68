/*
 * Runs a consistency pass over saved design objects. For each object type in a fixed list, it gets
 * the objects of that type, skips deleted ones, and asks each remaining object to check and repair
 * itself, gathering the issue details it returns. Some types are pulled in through the cache
 * loader before the cache is read. When the pass ends, the collected issues replace the public
 * list, each issue is sent as a telemetry event, and the completion event is raised. Errors are
 * logged per object, per type and for the whole pass, so one failure does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity
{
    /// <summary>
    /// Single shared checker whose issue list reflects the most recent Visit or Reset.
    /// </summary>
    [BelridorLogging]
    public class DatabaseIntegrityCheckVisitor : Singleton<DatabaseIntegrityCheckVisitor>
    {
        #region Constructors

        private DatabaseIntegrityCheckVisitor()
        {
            // Starts empty so readers never see null before the first pass.
            this.IntegrityIssues = [];
        }

        #endregion Constructors

        #region properties

        /// <summary>
        /// Always replaced as a whole and never changed in place, so a reader holding an earlier
        /// list keeps a stable snapshot.
        /// </summary>
        public IReadOnlyList<DatabaseIntegrityIssueDetail> IntegrityIssues { get; private set; }

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised at the end of every Visit, even after a pass that failed partway; Reset does not
        /// raise it.
        /// </summary>
        public event Action IntegrityOperationCompleted;

        #endregion Events

        #region Methods

        public void Visit()
        {
            // Issues go into a local list first, so the public list changes only once, after the
            // whole pass.
            var currentIssues = new List<DatabaseIntegrityIssueDetail>();

            try
            {
                foreach (var objectType in GetObjectTypesToVisit())
                {
                    try
                    {
                        // Filtering is lazy, so an exception during enumeration lands in the
                        // per-type catch below. That drops the rest of that type but keeps issues
                        // already gathered.
                        var objects = GetDomainObjects(objectType).OfType<DomainObjectBase>().Where(obj => !obj.IsDeleted);
                        foreach (var domainObject in objects)
                        {
                            try
                            {
                                var issues = domainObject.CheckObjectIntegrityAndAttemptToFix();
                                if (issues != null && issues.Count > 0)
                                {
                                    currentIssues.AddRange(issues);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failing object is logged and skipped, and the loop moves on to
                                // the next object of the same type.
                                Log.LogError(e,
                                    "Error while performing database integrity check for ObjectType: {ObjectType} and ObjectId: {ObjectId}.",
                                    objectType,
                                    domainObject.Id);
                            }
                        }
                    }
                    catch (Exception queryException)
                    {
                        Log.LogError(queryException, "Error while performing database integrity check for ObjectType: {ObjectType}.", objectType);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything the inner handlers let through; the steps below still run with
                // whatever was gathered.
                Log.LogError(ex, "Error while performing database integrity check.");
            }

            this.IntegrityIssues = currentIssues.AsReadOnly();
            // Telemetry is sent before listeners are notified, so completion handlers see a list
            // that has already been reported.
            this.LogDataToAppCenter();
            this.IntegrityOperationCompleted?.Invoke();
        }

        public void Reset()
        {
            // Clears the results without sending telemetry or raising the completion event.
            this.IntegrityIssues = [];
        }

        /// <summary>
        /// Sends one telemetry event per issue, carrying only its type and fix status; affected
        /// objects and descriptions are not sent. An exception stops the remaining events and is
        /// only logged.
        /// </summary>
        private void LogDataToAppCenter()
        {
            try
            {
                if (this.IntegrityIssues != null)
                {
                    foreach (var issue in this.IntegrityIssues)
                    {
                        var strDictionary = new Dictionary<string, string>
                        {
                            ["Issue Type"] = issue.IssueType.ToString(),
                            ["Fix Status"] = issue.FixStatus.ToString()
                        };

                        DaldeVoUtilities.LogAppCenterEvent("Database Integirty Check", strDictionary);
                    }
                }
            }
            catch(Exception ex)
            {
                Log.LogError(ex, "Error while logging integrity data to appcenter.");
            }
        }

        private static List<IDomainObject> GetDomainObjects(ObjectType objectType)
        {
            // Example: GRX goes through the cache loader first, while Button is read from the
            // cache as it stands.
            if(ShouldLoadFromDatabase(objectType))
            {
                // The return value is not used; the result always comes from the cache read below.
                CacheLoader.CacheLoader.GetAllObjectsOfType(objectType);
            }
            
            var domainObjects = Cache.GetCache().GetAll(objectType);
            return domainObjects;
        }

        private static bool ShouldLoadFromDatabase(ObjectType objectType)
        {
            // All six types here also appear in the visit list; any other type is only read from
            // the cache.
            switch(objectType)
            {
                case ObjectType.DALH:
                case ObjectType.DALI:
                case ObjectType.GRX:
                case ObjectType.HWRMS:
                case ObjectType.ROUVR:
                case ObjectType.V2Phantom:
                {
                    return true;
                }
                default:
                {
                    return false;
                }
            }
        }

        private static List<ObjectType> GetObjectTypesToVisit()
        {
            // Types are visited in this order, so issues come out grouped by type in this order. A
            // type missing here is never checked, and a new list is built on every call.
            return new List<ObjectType>
            {
                ObjectType.AircraftInfo,
                ObjectType.AreaCollection,
                ObjectType.AssimilatedDplState,
                ObjectType.BiologicalDaylightSchedule,
                ObjectType.BiologicalDaylightZone,
                ObjectType.BroadcastDestination,
                ObjectType.Button,
                ObjectType.ControlStation,
                ObjectType.Camera,
                ObjectType.CameraStream,
                ObjectType.CasetaDimmingSwitch,
                ObjectType.CasetaDimmingSwitchTemplate,
                ObjectType.CasetaFanControl,
                ObjectType.CasetaFanControlTemplate,
                ObjectType.CasetaMultiScene,
                ObjectType.DynamicObject,
                ObjectType.DynamicObjectTemplate,
                ObjectType.DALI,
                ObjectType.Template,
                ObjectType.Group,
                ObjectType.IDLight,
                ObjectType.IRMap,
                ObjectType.Pathway,
                ObjectType.PathwayCollection,
                ObjectType.AdvancedShadePathwayConfiguration,
                ObjectType.DwellPathwayConfiguration,
                ObjectType.Phone,
                ObjectType.GRX,
                ObjectType.ROUVR,
                ObjectType.PHO,
                ObjectType.HWRMS,
                ObjectType.Phantom,
                ObjectType.PlannerState,
                ObjectType.V2Phantom,
                ObjectType.Sensor,
                ObjectType.ShadeZone,
                ObjectType.Switch,
                ObjectType.Program,
                ObjectType.RuleBasedEngineEntity,
                ObjectType.Action,
                ObjectType.Dimmer,
                ObjectType.DALH
            };
        }

        /// <summary>
        /// Fetched from the shared logging holder on every access.
        /// </summary>
        static ILogger<DatabaseIntegrityCheckVisitor> Log => BelridorLogging<DatabaseIntegrityCheckVisitor>.Log;

        #endregion Methods
    }
}
