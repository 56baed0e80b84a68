/*
 * Assembles the new-project wizard. It names each child view composer, builds the ordered page
 * list shown to the user and hands that list to the wizard view model. It then listens for
 * page-selection events that belong to this wizard. The view names set here are the keys that tie
 * composers to pages, and the view model looks up the location page by one of them.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public class ProjectWizardViewComposer : WizardViewComposer
{
    protected IList<PageInfo> Pages { get; set; }

    public ProjectWizardViewComposer(
        ProjectWizardViewModel projectWizardViewModel, 
        SelectProjectNameViewComposer selectProjectNameViewComposer,
        ProjectLocationViewComposer projectLocationViewComposer, 
        ProjectInformationViewComposer projectInformationViewComposer, 
        ProductToolBoxViewComposer productToolBoxViewComposer, 
        ProjectOptionsViewComposer projectOptionsViewComposer, 
        DefautColorSelectionViewComposer defautColorSelectionViewComposer)
        : base(projectWizardViewModel,
            selectProjectNameViewComposer,
            projectLocationViewComposer,
            projectInformationViewComposer,
            productToolBoxViewComposer,
            projectOptionsViewComposer,
            defautColorSelectionViewComposer)
    {
        // These names must match the view names in the Pages entries below. ProjectWizardViewModel
        // also searches for the location name when it decides whether to warn about an unspecified
        // location.
        selectProjectNameViewComposer.ViewName = "SelectProjectNameView";
        projectLocationViewComposer.ViewName = "ProjectLocationWizardView";
        projectInformationViewComposer.ViewName = "ProjectInformationWizardView";
        productToolBoxViewComposer.ViewName = "ProductToolBoxView";
        projectOptionsViewComposer.ViewName = "ProjectOptionsWizardView";
        defautColorSelectionViewComposer.ViewName = "DefaultColorSelectionWizardView";

        // Holds five pages in display order: name, location, description, floor-plan defaults and
        // faceplate colours. ProductToolBoxView gets a view name above but has no entry here.
        Pages = new List<PageInfo>()
        {
            new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.SelectProjectNameViewXamlinfo_ProjectNameTitle), "SelectProjectNameView"),
            new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.SelectProjectNameViewXamlinfo_LocationTitle), "ProjectLocationWizardView"),
            new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.SelectProjectNameViewXamlinfo_DescriptionTitle), "ProjectInformationWizardView"),
            new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.SelectProjectNameViewXamlinfo_FloorPlanDefaultsTitle), "ProjectOptionsWizardView"),
            new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.SelectProjectNameViewXamlinfo_Faceplate), "DefaultColorSelectionWizardView"),
        };
        
        projectWizardViewModel.Pages = Pages;
    }

    protected override void ConfigureEventSubscriptions()
    {
        // The filter drops WizardPageSelected events raised for other UI contexts, so only this
        // wizard's selections reach PageSelectionChanged.
        EventMessenger.SubscribeToUICommunicationEvent<UICommunicationEvent>(this, PageSelectionChanged, (UICommunicationType)QuantumResiUICommunicationType.WizardPageSelected, args => (object)args.UIContext == QuantumResiUIContext.ProjectWizard);
    }
}
