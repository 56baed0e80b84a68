/*
 * Keeps a TCP address and port pair unique among the processor systems that share a parent Domain
 * or Area. ValidateRule runs before a change to either TcpAddress or TcpPort. It gathers the
 * sibling processor systems, then pairs the proposed value with the other, unchanged half of the
 * selected system's pair. Each sibling that also uses TCP is compared through
 * IsTcpAddressAndPortMatch. The first clash rejects the change. Systems that do not use a TCP
 * connection always pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Pre-validation BusinessRule to check duplicate IP address and Port.
    /// </summary>
    internal class MasterProcessorAddressAndPortUniqueRule : PreValidationBusinessRuleBase
    {
        private MasterProcessorAddressAndPortUniqueRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey) { }

        /// <summary>
        /// Factory method that creates an instance of the MasterProcessorAddressAndPortUniqueRule class
        /// </summary>
        /// <param name="domainObjectType">domain object against which the business rule must be evaluated</param>
        /// <param name="propertyName">property on the domain object to which the business rule must be applied</param>
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid</param>
        /// <returns>An instance of the MasterProcessorAddressAndPortUniqueRule business rule</returns>
        public static MasterProcessorAddressAndPortUniqueRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MasterProcessorAddressAndPortUniqueRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Compare the master network controller address and port values.
        /// </summary>
        /// <param name="target">selected processor system</param>
        /// <param name="propertyValue">new tcp address or port value of the master network controller</param>
        /// <returns>False if the address and port are already used by another processor system, otherwise true.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The rule is expected to be registered only for processor systems whose parent is a
            // project object.
            ProcessorSystem processorSystem = (ProcessorSystem)target;
            ProjectDomainObjectBase hostProject = (ProjectDomainObjectBase)processorSystem.BelridorParent;
            bool successFlag = true;
            if (processorSystem.UseTcpConnection)
            {
                // Starts as an empty list, so a parent that is neither a Domain nor an Area leaves
                // nothing to compare, and the change passes.
                ReadOnlyCollection<ProcessorSystem> processorSystemList = new ReadOnlyCollection<ProcessorSystem>(new List<ProcessorSystem>());

                switch (hostProject.ObjectType)
                {
                    case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Domain:
                        processorSystemList = (hostProject as Domain).GetChildProcessorSystems();
                        break;
                    case Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area:
                        processorSystemList = (hostProject as Area).GetChildProcessorSystems();
                        break;
                }

                // PropertyName is the property the rule was created for, and it decides which half
                // of the pair the proposed value replaces.
                switch (this.PropertyName)
                {
                    case "TcpAddress":
                        // A null proposed address skips the check and passes.
                        if (propertyValue != null)
                        {
                            successFlag = ValidateHostAddressAndPortOnAddressChange(processorSystem, processorSystemList, propertyValue.ToString());
                        }
                        break;
                    case "TcpPort":
                        // The proposed port is unboxed as a nullable int, so a null port is passed
                        // on as null and cannot match any sibling.
                        successFlag = ValidateHostAddressAndPortOnPortChange(processorSystem, processorSystemList, (int?)propertyValue);
                        break;
                }
            }
            // Also true for property names other than TcpAddress and TcpPort.
            return successFlag;
        }
        /// <summary>
        /// To validate host address and port on port change.
        /// </summary>
        /// <param name="selectedProcessorSystem">selected processor system</param>
        /// <param name="processorSystemList">list of processor systems</param>
        /// <param name="propertyValue">new tcp port value</param>
        /// <returns>whether the host address and port is valid or not on port change</returns>
        private bool ValidateHostAddressAndPortOnPortChange(ProcessorSystem selectedProcessorSystem, ReadOnlyCollection<ProcessorSystem> processorSystemList, int? propertyValue)
        {
            foreach (ProcessorSystem processorSystem in processorSystemList)
            {
                // The selected system appears in its own sibling list, so it is skipped here to
                // avoid matching itself.
                if (!selectedProcessorSystem.Equals(processorSystem))
                {
                    if (processorSystem.UseTcpConnection)
                    {
                        // Only the first clash matters, and the method returns as soon as it finds
                        // one.
                        if (IsTcpAddressAndPortMatch(selectedProcessorSystem.TcpAddress, processorSystem.TcpAddress, propertyValue, processorSystem.TcpPort))
                        {
                             return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// To validate host address and port on address change.
        /// </summary>
        /// <param name="selectedProcessorSystem">selected processor system</param>
        /// <param name="processorSystemList">list of processor systems</param>
        /// <param name="propertyValue">new tcp address value</param>
        /// <returns>whether the host address and port is valid or not on address change</returns>
        private bool ValidateHostAddressAndPortOnAddressChange(ProcessorSystem selectedProcessorSystem, ReadOnlyCollection<ProcessorSystem> processorSystemList, string propertyValue)
        {
            // Mirrors the port check. The proposed address is paired with the selected system's
            // current port.
            foreach (ProcessorSystem processorSystem in processorSystemList)
            {
                // Skips the selected system itself, for the same reason as in the port check.
                if (!selectedProcessorSystem.Equals(processorSystem))
                {
                    if(processorSystem.UseTcpConnection) 
                    {
                        // The argument order differs from the port check: here the new value is
                        // the first address and the current port is the first port.
                        if (IsTcpAddressAndPortMatch(propertyValue, processorSystem.TcpAddress, selectedProcessorSystem.TcpPort, processorSystem.TcpPort))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// To validate whether host name and port is duplicated
        /// </summary>
        /// <param name="tcpAddress1">tcp address in one device</param>
        /// <param name="tcpAddress2">tcp address in another device</param>
        /// <param name="tcpPort1">tcp port in one device</param>
        /// <param name="tcpPort2">tcp port in another device</param>
        /// <returns>whether the host name and port is duplicated</returns>
        private bool IsTcpAddressAndPortMatch(string tcpAddress1, string tcpAddress2, int? tcpPort1, int? tcpPort2)
        {
            // Addresses are compared case-insensitively with invariant culture, so "HostA" and
            // "hosta" clash. An empty or null address on either side never matches.
            if ((!string.IsNullOrEmpty(tcpAddress1)) && (!string.IsNullOrEmpty(tcpAddress2)) && (string.Compare(tcpAddress1, tcpAddress2, true, I18NManager.InvariantCulture) == 0)
            && (tcpPort1 != null && tcpPort2 != null && tcpPort1 == tcpPort2))
            {
                return true;
            }
            return false;
        }
    }
}
