/*
 * Checks a processor system for two stale states and fixes each in place, returning one Fixed
 * detail per fix. A missing load-shed child is created unless the configured product type passes
 * the product check. Subsystem certificates, private key or whitelist that remain while no
 * assigned processor is activated are cleared through ResetSubSystemCertificates.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity.Interface;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.ResolverObjects
{
    [BelridorLogging]
    internal class ProcessorSystemIntegrityIssueResolver : IDomainObjectintegrityResolver
    {
        /// <summary>
        /// Null for objects that are not a ProcessorSystem; an empty list when neither check finds
        /// anything. The two checks are independent, so one call can return both details.
        /// </summary>
        public IEnumerable<DatabaseIntegrityIssueDetail>? GetIntegrityIssue(IDomainObject domainObject)
        {
            if (domainObject is not ProcessorSystem processorSystem)
            {
                return null;
            }

            var issueList = new List<DatabaseIntegrityIssueDetail>();
            if (processorSystem.LoadShedding == null && !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                issueList.Add(FixChildLoadShedMissing(processorSystem));
            }

            if(IsSubSystemCertOrPrivateKeyInvalid(processorSystem))
            {
                processorSystem.ResetSubSystemCertificates();
                Log.LogInformation("Database Integrity | SubSystem Cert, Private Key and Whitelist | processorSystemId : {ProcessorSystemId}", processorSystem.Id);
                issueList.Add(new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.InvalidSubSystemCert, DatabaseIntegrityIssueFixStatus.Fixed));
            }


            return issueList;
        }

        private static DatabaseIntegrityIssueDetail FixChildLoadShedMissing(ProcessorSystem processorSystem)
        {
            Log.LogInformation("Database Integrity | LoadshedDetailsMissing | processorSystemId : {ProcessorSystemId} | Loadshed object is created for processorSystem", processorSystem.Id);
            // Creates the Loadshedding child through AddNewChildInternal and reports Fixed without
            // checking the outcome.
            processorSystem.AddNewChildInternal(ObjectType.LoadShedding);
            return new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.LoadshedDetailsMissing, DatabaseIntegrityIssueFixStatus.Fixed);
        }

        private bool IsSubSystemCertOrPrivateKeyInvalid(ProcessorSystem processorSystem)
        {
            // Only systems with no activated assigned processor are checked, which includes a
            // system with no assigned processors at all; one activated processor returns false at
            // once.
            if(!processorSystem.GetAssignedProcessors().Any(static proc => proc.IsActivated))
            {
                // Conditions are tested in order and the first match logs and returns, so a system
                // with both a certificate and a whitelist logs only the certificate message.
                if(processorSystem.HasSubsystemCertificateV2 || processorSystem.HasSubsystemCertificateV1)
                {
                    Log.LogInformation($"Database Integrity | Project has cert without any activated proc | processorSystemId : {processorSystem.Id}");
                    return true;
                }
                if (processorSystem.SubSystemPrivateKeyV2 != null)
                {
                    Log.LogInformation($"Database Integrity | Project has Subsystem Private key without any activated proc | processorSystemId : {processorSystem.Id}");
                    return true;
                }
                if (processorSystem.ProcWhiteListDuringLastEsclation != null)
                {
                    Log.LogInformation($"Database Integrity | Project has whitelist without any activated proc | processorSystemId : {processorSystem.Id}");
                    return true;
                }
            }
            return false;
        }

        private static ILogger<ProcessorSystemIntegrityIssueResolver> Log => BelridorLogging<ProcessorSystemIntegrityIssueResolver>.Log;
    }    
}
