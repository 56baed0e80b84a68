/*
 * Builds the wizard variant that starts from a project picked in the online listing. It passes the
 * standard pages to the base composer and then changes them: it registers the setup page in region
 * slot 0 and puts its page first. It drops the project name page and flags the shared wizard view
 * model, so later steps can tell the project came from this flow.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.Wizard;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public class MyProjectsProjectWizardViewComposer : ProjectWizardViewComposer
{
    public MyProjectsProjectWizardViewComposer(ProjectWizardViewModel projectWizardViewModel, MyProjectsSetupViewComposer myProjectsSetupViewComposer, SelectProjectNameViewComposer selectProjectNameViewComposer, ProjectLocationViewComposer projectLocationViewComposer, ProjectInformationViewComposer projectInformationViewComposer, ProductToolBoxViewComposer productToolBoxViewComposer, ProjectOptionsViewComposer projectOptionsViewComposer, DefautColorSelectionViewComposer defaultColorSelectionViewComposer) : base(projectWizardViewModel, selectProjectNameViewComposer, projectLocationViewComposer, projectInformationViewComposer, productToolBoxViewComposer, projectOptionsViewComposer, defaultColorSelectionViewComposer)
    {
        //Change the Create Project view title and remove the select project name page since 'myProjects' project name will be set by user
        AddViewComposerToRegion(myProjectsSetupViewComposer, 0);
        // The name given here is the same name the new first PageInfo uses below, which keeps the
        // page entry and the registered view tied together.
        myProjectsSetupViewComposer.ViewName = "MyProjectsSetupView";
        // The page is matched by its view name, so it is removed only if an entry with exactly
        // this name is present.
        Pages.Remove(Pages.FirstOrDefault(page => page.ViewName == "SelectProjectNameView"));
        //Insert the new myProjects page to first
        Pages.Insert(0, new PageInfo(ProjectModelView.GetI18NString(I18NStringKey.ProjectWizardSelectMyProjectHeader), "MyProjectsSetupView"));
        //Set the isCreatedFromMyProjects status to true to indicate a created project from the myProjects flow
        projectWizardViewModel.IsCreatedFromMyProjects = true;
    }
}
