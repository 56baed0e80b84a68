/*
 * Creates a standalone link under a domain or a processor system and records it in
 * NewStandAloneLink. ExecuteDo branches on the target's object type. A domain receives the device
 * list and the reordering flag. A processor-typed target is cast to ProcessorSystem and builds its
 * link without arguments. For any other object type nothing is created, and NewStandAloneLink
 * stays null.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewStandaloneQSLinkAndAssignDevicesCommand : CommandBase
    {
        /// <summary>
        /// Gets the devices to assign on link.
        /// </summary>
        /// <value>The devices to assign on link.</value>
        public IEnumerable<DomainDeviceBase> DevicesToAssignOnLink
        {
            get { return devicesToAssignOnLink; }
        }

        /// <summary>
        /// Gets a value indicating whether reordering should be skipped.
        /// </summary>
        /// <value>True if skip reordering</value>
        public bool SkipReordering { get; private set; }

        /// <summary>
        /// Gets the New Standalone Link.
        /// </summary>
        /// <value>The New Standalone Link.</value>
        public Link NewStandAloneLink { get; private set; }

        /// <summary>
        /// Holds on the devices that i will be assiging to the link
        /// </summary>
        private IEnumerable<DomainDeviceBase> devicesToAssignOnLink;

        #region Constructors

        /// <summary>
        /// This overload leaves the device list null and SkipReordering false. The processor path
        /// reads neither of them.
        /// </summary>
        public AddNewStandaloneQSLinkAndAssignDevicesCommand(ProjectDomainObjectBase parent)
            : base(parent)
        {
        }

        public AddNewStandaloneQSLinkAndAssignDevicesCommand(ProjectDomainObjectBase parent, IEnumerable<DomainDeviceBase> devicesToAssignOnLink, bool skipReordering)
            : base(parent)
        {
            this.devicesToAssignOnLink = devicesToAssignOnLink;
            SkipReordering = skipReordering;
        }

        #endregion

        protected override void ExecuteDo()
        {
            // The dispatch uses the ObjectType tag rather than the runtime class, so each cast
            // depends on that tag matching the object's class.
            switch (Target.ObjectType)
            {
                case ObjectType.Domain:
                    {
                        var target = (Domain)Target;

                        // The device list may be null here if the one-argument constructor was
                        // used. The domain method receives it as is.
                        var newStandaloneLink = target.AddNewStandaloneLinkAndAssignDevicesInternal(devicesToAssignOnLink, SkipReordering);

                        NewStandAloneLink = newStandaloneLink;
                        break;
                    }
                case ObjectType.Processor:
                    {
                        var target = (ProcessorSystem)Target;

                        var newStandaloneLink = target.AddNewStandaloneLinkAndAssignDevicesInternal();

                        NewStandAloneLink = newStandaloneLink;
                        break;
                    }
            }
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "AddNewStandaloneQSLinkAndAssignDevices";
        }
    }
}
