/*
 * A post-validation rule run on the Project. It gathers the serial numbers of all non-owner
 * devices and smart lamps on the links of every assigned processor, and reports a ValidationError
 * at the first repeated nonzero number. Only links that pass IsProcessorQSLinkType or IsRFLink are
 * walked. The error always carries warning severity, and auditOnly is handed to the base class
 * unchanged.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// The severity is fixed at BusinessRuleSeverity.Warning by the constructor, so every clash
    /// this rule finds is reported as a warning.
    /// </summary>
    internal class SerialNumberUniqueForAssignedDevicesInProjectRule : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Public constructor of SerialNumberUniqueForAssignedDevicesInProjectRule
        /// </summary>
        /// <param name="domainObjectType">type of domain object.</param>
        /// <param name="auditOnly">True if the rule is to be executed only while auditing the project.</param>
        /// <param name="errorMessageStringKey">error message to be displayed by the UI.</param>
        private SerialNumberUniqueForAssignedDevicesInProjectRule (Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base (domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {
        }

        /// <summary>
        /// Creates an instance of the SerialNumberUniqueForAssignedDevicesInProjectRule
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object</param>
        /// <param name="auditOnly">True if the rule is to be executed only while auditing the project.</param>
        /// <param name="errorMessageStringKey">I18N key of the user-facing message to be configured in Error messages.xml</param>
        /// <returns>An instance of the SerialNumberUniqueForAssignedDevicesInProjectRule implementation.</returns>
        public static SerialNumberUniqueForAssignedDevicesInProjectRule Create(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new SerialNumberUniqueForAssignedDevicesInProjectRule(domainObjectType, auditOnly, errorMessageStringKey);
        }

        /// <summary>
        /// Validates that the serial numbers of the devices assigned in the project are unique.
        /// </summary>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            if (!CheckSerialNumberUniquenessAcrossProject(target))
            {
                // errorMessage fills both message arguments of ValidationError. A null return
                // means no repeat was found.
                return new ValidationError(errorMessage, errorMessage, severity);
            }
            return null;
        }

        private bool CheckSerialNumberUniquenessAcrossProject(IDomainObject target)
        {
            // All data is read from this Project cast of the target, and only domain index 0 is
            // scanned.
            Project project = target as Project;
            // Holds every nonzero serial seen so far across all processors and links, so a repeat
            // is caught even between devices on different processors.
            List<uint> serialNumbers = new List<uint>();

            foreach (ProcessorSystem processorSystem in project.GetDomains()[0].GetChildProcessorSystems())
            {
                foreach (Processor processor in processorSystem.GetAssignedProcessors())
                {
                    foreach (LinkNode node in processor.GetLinkNodes())
                    {
                        if (node.LinkType.IsProcessorQSLinkType() || node.LinkType.IsRFLink())
                        {
                            foreach (LinkNode linkNode in node.LinkAssignedTo.GetAssignedLinkNodes())
                            {
                                if (linkNode.LinkNodeInfo.IsLinkOwner == false)
                                {
                                    // Stays 0 when the parent is neither a device with a stored
                                    // serial nor a SmartLamp, and zero is never recorded.
                                    uint serialNumber = 0;
                                    DomainDeviceBase linkAssignedDevice = linkNode.BelridorParent as DomainDeviceBase;
                                    // A device whose serial is calculated is not compared as a
                                    // device. It falls to the SmartLamp test, which only matches
                                    // when the parent is a SmartLamp.
                                    if (linkAssignedDevice != null && linkAssignedDevice.IsSerialNumberCalculationRequired() == false)
                                    {
                                        serialNumber = linkAssignedDevice.SerialNumber;
                                    }
                                    else
                                    {
                                        SmartLamp smartLamp = linkNode.BelridorParent as SmartLamp;
                                        if(smartLamp != null)
                                        {
                                            serialNumber =smartLamp.SerialNumber;
                                        }
                                    }

                                    // For example, serials 100, 0 and 100 in that order: 100 is
                                    // added, 0 is skipped, and the second 100 is found, so the
                                    // method returns false.
                                    if (serialNumber > 0)
                                    {
                                        if (!serialNumbers.Contains(serialNumber))
                                        {
                                            serialNumbers.Add(serialNumber);
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
