/*
 * Works out which integration command set generators a project needs and runs them. The lazily
 * built device type list feeds the lazily built generator list. The first read of the generator
 * property scans the root area's leaf areas for third-party device types, and each supported type
 * becomes one generator. CreateIntegrationCommandSet and DestroyIntegrationCommandSet loop over
 * the same generators. Destroy then drops both cached lists, so the next Create scans the project
 * again.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public static class IntegrationCommandSetAlgorithm
    {
        /// <summary>
        /// Cached from its first read until the next Destroy; null means the next read rescans the
        /// areas.
        /// </summary>
        private static List<EnclosureDeviceType> listOfThirdPartyEnclosureDeviceTypes;
        private static List<IntegrationCommandSetGenerator> listOfIntegrationCommandSetGenerators;

        /// <summary>
        /// This is function is used to return root area in case of both the unified and segregated hierarchy
        /// </summary>
        private static Area RootArea
        {
            // Always reads the first domain, and in processor-system hierarchies its first
            // processor system, so the project is expected to have at least one of each.
            get
            {
                Area rootArea;
                if (Infrastructure.Configuration.ProductTypeExtensionMethods.IsProcessorSystemBasedHierarchy(GulliverConfiguration.Instance.ProductType))
                {
                    rootArea = Project.Fetch().GetDomains()[0].GetChildProcessorSystems()[0].RootArea;
                }
                else
                {
                    rootArea = Project.Fetch().GetDomains()[0].RootArea;
                }
                return rootArea;
            }
        }

        /// <summary>
        /// This property returns all the distinct third party device types on the area and it's sub area
        /// </summary>
        private static List<EnclosureDeviceType> ListOfThirdPartyEnclosureDeviceTypes
        {
            get
            {
                if (listOfThirdPartyEnclosureDeviceTypes is null)
                {
                    // The placeholder is replaced by the query in
                    // GetDistinctThirdPartyDeviceTypes. That query takes the leaf areas directly
                    // under the root plus every leaf area below the root's non-leaf children
                    // (Union drops repeats), keeps third-party devices whose model has enclosure
                    // device info, and returns each device type once.
                    listOfThirdPartyEnclosureDeviceTypes = new List<EnclosureDeviceType>();
                    GetDistinctThirdPartyDeviceTypes();
                }
                return listOfThirdPartyEnclosureDeviceTypes;
            }
        }

        /// <summary>
        /// This property is used to store the list of integration command set generators
        /// </summary>
        private static List<IntegrationCommandSetGenerator> ListOfIntegrationCommandSetGenerators
        {
            get
            {
                if (listOfIntegrationCommandSetGenerators is null)
                {
                    // Reading ListOfThirdPartyEnclosureDeviceTypes in the loop also builds that
                    // cache if it is still null.
                    listOfIntegrationCommandSetGenerators = new List<IntegrationCommandSetGenerator>();
                    GetIntegrationCommandSetGenerators();
                }
                return listOfIntegrationCommandSetGenerators;
            }
        }

        /// <summary>
        /// This function is used to create a distinct third party device types from area and its sub area
        /// </summary>
        private static void GetDistinctThirdPartyDeviceTypes() =>
            listOfThirdPartyEnclosureDeviceTypes =
                (from area in RootArea.GetAreas().Where(p => p.IsLeaf).ToList().Union(RootArea.GetAreas().Where(p => !p.IsLeaf).SelectMany(p => p.GetAllLeafAreas()))
                 from enclosureDevices in area.GetAllEnclosureDevices()
                 where enclosureDevices is ThirdPartyDevice && enclosureDevices.ModelInfo.EnclosureDeviceInfo is not null
                 select enclosureDevices.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType).Distinct().ToList();

        /// <summary>
        /// This function is used to get the integration command set generator based on the third party device type
        /// </summary>
        private static void GetIntegrationCommandSetGenerators()
        {
            // Only ThirdPartyHVAC has a generator; other types are skipped, and since the types
            // are distinct, at most one HVAC generator is added.
            foreach (EnclosureDeviceType thirdPartyDeviceType in ListOfThirdPartyEnclosureDeviceTypes)
            {
                switch (thirdPartyDeviceType)
                {
                    case EnclosureDeviceType.ThirdPartyHVAC:
                        listOfIntegrationCommandSetGenerators.Add(new ThirdPartyHvacIntegrationCommandSetGenerator());
                        break;
                    default:
                        break;
                }
            }
        }

        public static void CreateIntegrationCommandSet()
        {
            // The first call after a Destroy rebuilds both caches from the current project.
            foreach (IntegrationCommandSetGenerator integrationCommandSetGenerator in ListOfIntegrationCommandSetGenerators)
            {
                integrationCommandSetGenerator.CreateIntegrationCommandSet();
            }
        }

        public static void DestroyIntegrationCommandSet()
        {
            foreach (IntegrationCommandSetGenerator integrationCommandSetGenerator in ListOfIntegrationCommandSetGenerators)
            {
                integrationCommandSetGenerator.DestroyIntegrationCommandSet();
            }
            // Clearing and nulling both caches makes the next Create pick up device types added or
            // removed since this compile.
            listOfThirdPartyEnclosureDeviceTypes.Clear();
            listOfThirdPartyEnclosureDeviceTypes = null;
            listOfIntegrationCommandSetGenerators.Clear();
            listOfIntegrationCommandSetGenerators = null;
        }
    }
}
