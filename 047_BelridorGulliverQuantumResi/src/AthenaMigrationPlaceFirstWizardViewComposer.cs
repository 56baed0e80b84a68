/*
 * Sets up a two-page migration wizard with a validation page followed by a guided migration page.
 * The constructor passes both page composers to the base, gives them view names, and sets the
 * wizard view model's page list with localized titles that refer to those names. Page-selection
 * events are handled only for the AthenaMigrationWizard context, and the wizard view itself is
 * resolved through the service locator.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using static Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventMessengerExtensionMethods;

namespace Belridor.Gulliver.QuantumResi
{
    public class AthenaMigrationPlaceFirstWizardViewComposer : WizardViewComposer
    {
        public AthenaMigrationPlaceFirstWizardViewComposer(AthenaMigrationWizardViewModel athenaMigrationWizardViewModel,
           ViewComposer<AthenaMigrationValidateProjectViewModel, AthenaMigrationValidateProjectView> athenaMigrationValidateProjectViewComposer,
           ViewComposer<AthenaMigrationViewModel, AthenaMigrationView> athenaMigrationViewComposer)
        : base(athenaMigrationWizardViewModel,
          athenaMigrationValidateProjectViewComposer, athenaMigrationViewComposer)
        {
            // The PageInfo entries below use these same strings, so changing a name here means
            // changing it there too.
            athenaMigrationValidateProjectViewComposer.ViewName = "AthenaMigrationValidateProjectView";
            athenaMigrationViewComposer.ViewName = "AthenaMigrationView";

            var i18NInstance = BelridorI18NReader.GetReader().GetInstance();
            // The order of the Add calls sets the page order, so validation always comes first.
            IList<PageInfo> pages = new List<PageInfo>();
            pages.Add(new PageInfo(i18NInstance.GetString(I18NStringKey.ValidateProjectTitleText), "AthenaMigrationValidateProjectView"));
            pages.Add(new PageInfo(i18NInstance.GetString(I18NStringKey.GuidedStep), "AthenaMigrationView"));
            athenaMigrationWizardViewModel.Pages = pages;
        }

        protected override void ConfigureEventSubscriptions()
        {
            // Handle page selection changed
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, PageSelectionChanged,
                QuantumResiUICommunicationType.WizardPageSelected,
                args => args.UIContext == QuantumResiUIContext.AthenaMigrationWizard);
        }

        protected override IView CreateView()
        {
            // The view is resolved by type, not built directly.
            return ServiceLocator.GetView(typeof(AthenaMigrationWizardView));
        }
    }
}
