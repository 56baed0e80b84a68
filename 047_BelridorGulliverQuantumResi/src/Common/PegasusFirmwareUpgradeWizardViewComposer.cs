/*
 * Assembles the firmware upgrade wizard. Four page composers go to the base WizardViewComposer in
 * step order: firmware file, processor, query result, then links and devices. Each composer gets a
 * view name, and a matching PageInfo list is handed to the wizard view model so titles line up
 * with views. The processor upgrade composer is placed into its own region rather than made a
 * step. Page selection events are filtered to the firmware upgrade context, and the outer view is
 * resolved through the service locator.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class PegasusFirmwareUpgradeWizardViewComposer : WizardViewComposer
    {
        /// <summary>
        /// The array passed to the base is kept in the same order as the pageInfos list below, so
        /// position N in one matches position N in the other.
        /// </summary>
        public PegasusFirmwareUpgradeWizardViewComposer(PegasusFirmwareUpgradeWizardViewModel pegasusFirmwareUpgradeWizardViewModel,
            ViewComposer<PegasusDeviceProcessorFirmwareUpgradeViewModel, ProcessorFirmwareUpgradeView> upgradeFirmwareViewComposer,
            ViewComposer<PegasusDeviceFirmwareSelectionViewModel, FirmwareSelectionView> selectFirmwareViewComposer,
            ViewComposer<PegasusFirmwareUpgradeProcessorSelectionViewModel, PegasusFirmwareUpgradeProcessorSelectionView> processorSelectionViewComposer,
            ViewComposer<PegasusFirmwareQueryResultViewModel, PegasusFirmwareQueryResultView> firmwareQueryResultComposer,
            PegasusFirmwareUpgradeSelectLinksAndDevicesViewComposer pegasusFirmwareUpgradeSelectLinksAndDevicesViewComposer)
            : base(pegasusFirmwareUpgradeWizardViewModel, new ViewComposer[]
            {
                selectFirmwareViewComposer,
                processorSelectionViewComposer,
                firmwareQueryResultComposer,
                pegasusFirmwareUpgradeSelectLinksAndDevicesViewComposer
            })
        {
            // This composer is left out of the page array and added to a region instead, so it
            // never counts as a wizard step.
            upgradeFirmwareViewComposer.ViewName = QuantumResiConstants.ProcessorFirmwareUpgradeView;
            AddViewComposerToRegion(QuantumResiConstants.ProcessorFirmwareUpgradeRegion, upgradeFirmwareViewComposer);
            selectFirmwareViewComposer.ViewName = QuantumResiConstants.FirmwareSelectionView;
            processorSelectionViewComposer.ViewName = QuantumResiConstants.PegasusFirmwareUpgradeProcessorSelectionView;
            firmwareQueryResultComposer.ViewName = QuantumResiConstants.PegasusFirmwareQueryResultView;
            pegasusFirmwareUpgradeSelectLinksAndDevicesViewComposer.ViewName = QuantumResiConstants.PegasusFirmwareUpgradeSelectLinksAndDevicesView;

            // Each PageInfo pairs a title with a view name set above. The first and last titles
            // are localized strings, while the middle two reuse the view name as their title.
            var pageInfos = new List<PageInfo>
            {
                new PageInfo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FirmwareSelectionPageTitle), QuantumResiConstants.FirmwareSelectionView),
                new PageInfo(QuantumResiConstants.PegasusFirmwareUpgradeProcessorSelectionView, QuantumResiConstants.PegasusFirmwareUpgradeProcessorSelectionView),
                new PageInfo(QuantumResiConstants.PegasusFirmwareQueryResultView, QuantumResiConstants.PegasusFirmwareQueryResultView),
                new PageInfo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SelectLinksAndDeviceStep), QuantumResiConstants.PegasusFirmwareUpgradeSelectLinksAndDevicesView)
			};

            // Assigned last, after every view name has been set.
            pegasusFirmwareUpgradeWizardViewModel.Pages = pageInfos;
        }

        protected override void ConfigureEventSubscriptions()
        {
            // The filter passes only WizardPageSelected events whose UIContext is FirmwareUpgrade,
            // so page events from other wizards do not reach PageSelectionChanged.
            EventMessenger.SubscribeToUICommunicationEvent(this, PageSelectionChanged, QuantumResiUICommunicationType.WizardPageSelected,
                (args) => { return args.UIContext == QuantumResiUIContext.FirmwareUpgrade; }, false);
        }

        protected override IView CreateView()
        {
            // Resolves the wizard's outer view by its type through ServiceLocator instead of
            // constructing it here.
            return ServiceLocator.GetView(typeof(PegasusFirmwareUpgradeWizardView));
        }
    }
}
