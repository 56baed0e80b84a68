/*
 * Static service locator that hands out the activation, deactivation, security-key, WSS and NTP
 * steps. Init builds an Autofac container holding the production step types, and RegisterInstances
 * replaces that container with given instances. Each getter resolves from whichever container was
 * built last. In test mode most getters return the matching Test property instead, and TearDown
 * disposes the activation step. Outside test mode, getters return null until Init or
 * RegisterInstances has run, because container is still null.
 */
using Autofac;
using Belridor.ProcessorTransfer;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using Autofac.Core.Activators.Reflection;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public static class ActivationStepContainer
    {

        /// <summary>
        /// Null until Init or RegisterInstances runs; each of them overwrites it, so the last call
        /// decides what resolves.
        /// </summary>
        private static IContainer container;

        // Test only properties
        public static IProcessorActivationStep TestProcessorActivationStep { get; set; }
        public static IProcessorDeactivationStep TestProcessorDeactivationStep { get; set; }
        public static IApplyLoobKeyAndMasterDeviceListProcessorStep TestProcessorLoobKeyAndMasterDeviceListStep { get; set; }
        public static IApplyLoobKeyAndMasterDeviceListProcessorSystemStep TestProcessorSystemLoobKeyAndMasterDeviceListStep { get; set; }
        public static IUpdateWssStatusProcessorStep TestProcessorWSSStep { get; set; }
        public static IUpdateWssStatusProcessorSystemStep TestProcessorSystemWSSStep { get; set; }
        public static IUpdateNtpServerSettingsStep TestProcessorNtpServerSettingsStep { get; set; }
        /// <summary>
        /// In test mode the Test property is returned even when it is unset (null), and the
        /// container is never consulted.
        /// </summary>
        public static IProcessorActivationStep GetProcessorActivationStep()
        {
            return UtilityFunctions.IsInTestMode ? TestProcessorActivationStep : container?.Resolve<IProcessorActivationStep>();
        }

        public static IProcessorDeactivationStep GetProcessorDeactivationStep()
        {
            return UtilityFunctions.IsInTestMode ? TestProcessorDeactivationStep : container?.Resolve<IProcessorDeactivationStep>();
        }

        public static IApplyLoobKeyAndMasterDeviceListProcessorStep GetProcessorLoobKeyAndDeviceMasterListStep()
        {
            return UtilityFunctions.IsInTestMode ? TestProcessorLoobKeyAndMasterDeviceListStep : container?.Resolve<IApplyLoobKeyAndMasterDeviceListProcessorStep>();
        }

        public static IApplyLoobKeyAndMasterDeviceListProcessorSystemStep GetProcessorSystemLoobKeyAndDeviceMasterListStep()
        {
            return UtilityFunctions.IsInTestMode ? TestProcessorSystemLoobKeyAndMasterDeviceListStep : container?.Resolve<IApplyLoobKeyAndMasterDeviceListProcessorSystemStep>();
        }

        public static IUpdateWssStatusProcessorStep GetProcessorWSSStep()
        {
            return UtilityFunctions.IsInTestMode ? TestProcessorWSSStep : container?.Resolve<IUpdateWssStatusProcessorStep>();
        }
        public static IUpdateWssStatusProcessorSystemStep GetProcessorSystemWSSStep()
        {
            return UtilityFunctions.IsInTestMode ? TestProcessorSystemWSSStep : container?.Resolve<IUpdateWssStatusProcessorSystemStep>();
        }

        public static IUpdateNtpServerSettingsStep GetProcessorNtpServerSettingsStep()
        {
            // Unlike the other getters, this one ignores IsInTestMode: a non-null Test property
            // wins in any mode, otherwise the container is used.
            return TestProcessorNtpServerSettingsStep ?? container?.Resolve<IUpdateNtpServerSettingsStep>();
        }

        public static void Init()
        {
            var builder = new Autofac.ContainerBuilder();
            var constructorFinder = new AllConstructorFinder();
            // SingleInstance makes every resolve of IProcessorActivationStep return the same
            // shared object, which TearDown disposes.
            builder.RegisterType<ProcessorActivationStep>().FindConstructorsWith(constructorFinder).As<IProcessorActivationStep>().SingleInstance();
            // Registered without a lifetime, so Autofac's default creates a new instance on every
            // resolve; the registrations below behave the same way.
            builder.RegisterType<ProcessorDeactivationStep>().FindConstructorsWith(constructorFinder).As<IProcessorDeactivationStep>();

            builder.RegisterType<ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessor>().FindConstructorsWith(constructorFinder).As<IApplyLoobKeyAndMasterDeviceListProcessorStep>();
            builder.RegisterType<ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessorSystem>().FindConstructorsWith(constructorFinder).As<IApplyLoobKeyAndMasterDeviceListProcessorSystemStep>();
            builder.RegisterType<UpdateWssStatusOnProcessorStep>().FindConstructorsWith(constructorFinder).As<IUpdateWssStatusProcessorStep>();
            builder.RegisterType<UpdateWssStatusOnProcessorSystemStep>().FindConstructorsWith(constructorFinder).As<IUpdateWssStatusProcessorSystemStep>();
            builder.RegisterType<UpdateNtpServerSettingsStep>().FindConstructorsWith(constructorFinder).As<IUpdateNtpServerSettingsStep>();

            container = builder.Build();
        }

        /// <summary>
        /// Builds a fresh container from the given type-to-instance pairs and discards the one from
        /// Init. A null dictionary yields an empty container, so outside test mode every getter
        /// except an overridden NTP getter then throws on resolve.
        /// </summary>
        public static void RegisterInstances(Dictionary<Type, object> instanceItems)
        {
            var builder = new ContainerBuilder();
            if (instanceItems != null)
            {
                foreach (var instanceItem in instanceItems)
                {
                    // Each instance is exposed only as its dictionary key type, and the value must
                    // be assignable to that type for Autofac to accept it.
                    builder.RegisterInstance(instanceItem.Value).As(instanceItem.Key);
                }
            }

            container = builder.Build();
        }
        public static void TearDown()
        {
            // The using block only disposes what GetProcessorActivationStep returns. A null result
            // is skipped by C#'s using, and in test mode the Test property's object is the one
            // disposed.
            using (ActivationStepContainer.GetProcessorActivationStep()) { }
        }
    }
}
