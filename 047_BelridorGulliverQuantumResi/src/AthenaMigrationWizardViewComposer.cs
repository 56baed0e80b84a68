/*
 * Assembles the conversion wizard from three pages: import, validation success and conversion
 * progress. It names each page view and gives the wizard view model localized page titles in that
 * order. Each ViewName must match its PageInfo entry, and the progress page's name is the one
 * AthenaMigrationViewModel filters on when clearing its log. It also listens for page changes only
 * within the AthenaMigrationWizard context, and resolves its view through the service locator.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi
{
    public class AthenaMigrationWizardViewComposer : WizardViewComposer
    {
        public AthenaMigrationWizardViewComposer(
            AthenaMigrationWizardViewModel athenaMigrationWizardViewModel,
            ViewComposer<AthenaMigrationImportProjectViewModel, AthenaMigrationImportProjectView> athenaMigrationImportProjectViewComposer,
            ViewComposer<AthenaMigrationValidateProjectViewModel, AthenaMigrationValidateProjectView> athenaMigrationValidateProjectViewComposer,
            ViewComposer<AthenaMigrationViewModel, AthenaMigrationView> athenaMigrationViewComposer) : 
        base(athenaMigrationWizardViewModel, athenaMigrationImportProjectViewComposer, athenaMigrationValidateProjectViewComposer, athenaMigrationViewComposer)
        {
            // These names must equal the second argument of the matching PageInfo below, or page
            // selection events will not reach the right view.
            athenaMigrationImportProjectViewComposer.ViewName = "AthenaMigrationImportProjectView";
            athenaMigrationValidateProjectViewComposer.ViewName = "AthenaMigrationValidateProjectView";
            athenaMigrationViewComposer.ViewName = "AthenaMigrationView";

            var localizedStrings = BelridorI18NReader.GetReader().GetInstance();

            var configurePageInfo = new System.Collections.Generic.List<PageInfo>
            {
                new PageInfo(localizedStrings.GetString(I18NStringKey.AthenaMigrationWizard_ImportProject), "AthenaMigrationImportProjectView"),
                new PageInfo(localizedStrings.GetString(I18NStringKey.AthenaMigrationWizard_ImportSuccess), "AthenaMigrationValidateProjectView"),
                new PageInfo(localizedStrings.GetString(I18NStringKey.AthenaMigrationWizard_ViewProgress), "AthenaMigrationView")
            };

            // The list order sets the order in which the wizard shows the pages.
            athenaMigrationWizardViewModel.Pages = configurePageInfo;
        }

        protected override void ConfigureEventSubscriptions()
        {
            // Page selection events from other wizards are ignored by checking the UIContext.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, PageSelectionChanged, (UICommunicationType)QuantumResiUICommunicationType.WizardPageSelected, args => args.UIContext == QuantumResiUIContext.AthenaMigrationWizard);
        }

        protected override Belridor.Gulliver.UIFramework.WpfCore.IView CreateView()
        {
            return ServiceLocator.GetView(typeof(AthenaMigrationWizardView));
        }
    }
}
