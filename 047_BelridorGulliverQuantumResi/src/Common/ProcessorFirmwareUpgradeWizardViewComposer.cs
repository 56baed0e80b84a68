/*
 * Builds the two-page processor firmware upgrade wizard. The base wizard composer receives the
 * view model plus the file selection and upgrade page composers. Each page composer gets its
 * view's type name as ViewName, and the view model gets a matching ordered list of localized page
 * titles. Page changes arrive as a UI communication event, and the wizard's own view is resolved
 * from the service locator.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common;

public class ProcessorFirmwareUpgradeWizardViewComposer : WizardViewComposer
{
    public ProcessorFirmwareUpgradeWizardViewComposer(ProcessorFirmwareUpgradeWizardViewModel        processorFirmwareUpgradeWizardViewModel,
                                                      ViewComposer<ProcessorFirmwareSelectionViewModel, FirmwareSelectionView > selectFirmwareViewComposer,
                                                      ViewComposer<ProcessorFirmwareUpgradeViewModel, ProcessorFirmwareUpgradeView> upgradeFirmwareViewComposer)
        : base(processorFirmwareUpgradeWizardViewModel, selectFirmwareViewComposer, upgradeFirmwareViewComposer)
    {
        // Each ViewName must equal the view name in its PageInfo entry below; both use nameof on
        // the same view types, so they stay in step.
        selectFirmwareViewComposer.ViewName  = nameof(FirmwareSelectionView);
        upgradeFirmwareViewComposer.ViewName = nameof(ProcessorFirmwareUpgradeView);

        // Add a collection of pages to the ViewModel.  The View will need no knowledge of these - it will
        // only be concerned with which of the pages is currently selected.
        IList<PageInfo> pages = new List<PageInfo>();
        // List order sets the page order, with file selection first and upgrade second; each
        // PageInfo pairs a localized title with the view name that identifies its page.
        pages.Add( new PageInfo( BelridorI18NReader.GetReader( ).GetInstance( ).GetString( I18NStringKey.Firmware_Upgrade_File_Selection ), nameof( FirmwareSelectionView ) ) );
        pages.Add( new PageInfo( BelridorI18NReader.GetReader( ).GetInstance( ).GetString( I18NStringKey.Firmware_Upgrade_Upgrade ), nameof( ProcessorFirmwareUpgradeView ) ) );
        // The page list is assigned after both entries are added, so the view model receives the
        // complete list at once.
        processorFirmwareUpgradeWizardViewModel.Pages = pages;
    }

    protected override void ConfigureEventSubscriptions()
    {
        // We need to listen for wizard selection change events, regardless of which page is currently active.
        EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this,
                                                                             PageSelectionChanged,
                                                                             QuantumResiUICommunicationType.WizardPageSelected,
                                                                             args => args.UIContext == UIContext.Activate,
                                                                             false );
    }

    protected override IView CreateView()
    {
        // The view is resolved by type through the service locator instead of being constructed
        // here.
        return ServiceLocator.GetView( typeof( ProcessorFirmwareUpgradeWizardView ) );
    }
}
