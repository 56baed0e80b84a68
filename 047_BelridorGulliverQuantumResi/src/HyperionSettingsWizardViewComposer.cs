/*
 * Builds the sun-driven shade wizard. It names the four page composers, registers a
 * facade-calculation popup, hands the ordered page list to the wizard view model, and relays
 * page-selection events to the base wizard logic. All of this happens in the constructor, after
 * the base constructor has received the view model and the four child composers, so the view model
 * already has its Pages before the view is created through the service locator. Page-selection
 * events are accepted only when they carry this wizard's UI context.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.QuantumResi.Common.Wizard;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// A class which creates and initializes <see cref= "HyperionSettingsWizardViewModel" ></see>, <see cref="FacingDirectionViewModel"></see>,<see cref="WindowTypeViewModel"></see>,<see cref="ShadeAlignmentViewModel"></see>,<see cref="OverrideSettingsViewModel"></see>.
    /// </summary>
    public class HyperionSettingsWizardViewComposer : WizardViewComposer
    {
/// <summary>
        /// Initializes an instance of a <see cref="HyperionSettingsWizardViewComposer"/> with the arguments supplied.
        /// </summary>
        /// <param name="hyperionSettingsWizardViewModel">The instance of  <term>ViewModel</term> to use with the <see cref="HyperionSettingsWizardView"/>.</param>
        /// <param name="facingDirectionViewComposer">The instance of <term>ViewComposer</term> to use with the <see cref="FacingDirectionView"/>.</param>
        /// <param name="windowTypeViewComposer">The instance of <term>ViewComposer</term> to use with the <see cref="WindowTypeView"/>.</param>
        /// <param name="shadeAlignmentViewComposer">The instance of <term>ViewComposer</term> to use with the <see cref="ShadeAlignmentView"/>.</param>
        /// <param name="overrideSettingsViewComposer">The instance of <term>ViewComposer</term> to use with the <see cref="OverrideSettingsView"/>.</param>
        /// <exception cref="ArgumentNullException"/>
        public HyperionSettingsWizardViewComposer(HyperionSettingsWizardViewModel hyperionSettingsWizardViewModel,
                        ViewComposer<FacingDirectionViewModel, FacingDirectionView> facingDirectionViewComposer,
                        ViewComposer<WindowTypeViewModel, WindowTypeView> windowTypeViewComposer,
                        ViewComposer<ShadeAlignmentViewModel, ShadeAlignmentView> shadeAlignmentViewComposer,
                        ViewComposer<OverrideSettingsViewModel, OverrideSettingsView> overrideSettingsViewComposer) : base(hyperionSettingsWizardViewModel, facingDirectionViewComposer, windowTypeViewComposer, shadeAlignmentViewComposer, overrideSettingsViewComposer)
        {
            // Each ViewName must match the view name given to the matching PageInfo below, because
            // the page list refers to the child views only by these strings.
            facingDirectionViewComposer.ViewName = "FacingDirectionView";
            windowTypeViewComposer.ViewName = "WindowTypeView";
            shadeAlignmentViewComposer.ViewName = "ShadeAlignmentView";
            overrideSettingsViewComposer.ViewName = "OverrideSettingsView";
            // The facade calculation view opens as a popup under the key "FacadeCalculationPDFKey"
            // rather than as one of the wizard pages.
            RegisterViewAsPopUp<FacadeCalculationViewModel, FacadeCalculationView>("FacadeCalculationPDFKey");

            // List order is both the wizard's page order and its page index: 0 facing direction, 1
            // window inputs, 2 shade alignment, 3 override management. The titles are read from
            // localized strings once, at construction.
            IList<PageInfo> pages = new List<PageInfo> {new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.FacingDirection_CreateWindow),"FacingDirectionView"),
                                                new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.HyperionPageTitle_Window_Inputs),"WindowTypeView"),
                                                new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.HyperionPageTitle_Shade_Alignment),"ShadeAlignmentView"),
                                                new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.HyperionPageTitle_Override_Management),"OverrideSettingsView")
                                                 };
            hyperionSettingsWizardViewModel.Pages = pages;
        }
#region View composer overridable methods

        protected override void ConfigureEventSubscriptions()
        {
            // The filter drops WizardPageSelected events raised under any other UI context, so
            // another wizard publishing the same message type does not move this wizard's pages.
            EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this,
                                                        PageSelectionChanged,
                                                        QuantumResiUICommunicationType.WizardPageSelected,
                                                        (args) => args.UIContext == QuantumResiUIContext.HyperionSettingsWizard);
        }

        protected override IView CreateView()
        {
            // The view is resolved through the service locator rather than constructed here. The
            // explicit cast throws InvalidCastException if the resolved object is not an IView.
            return (IView)ServiceLocator.GetView(typeof(HyperionSettingsWizardView)); ;
        }

#endregion
    }
}
