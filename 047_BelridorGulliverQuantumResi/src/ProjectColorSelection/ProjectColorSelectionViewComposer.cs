/*
 * Builds the project color popup from its view model and the default color selection composer.
 * That composer's view name is set to "ProjectColorSelectionView" before it is placed in the
 * "ColorSelectionView" region.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.ProjectWizard;

namespace Belridor.Gulliver.QuantumResi.ProjectColorSelection;

public class ProjectColorSelectionViewComposer : CompositeViewComposer<ProjectColorSelectionView>
{
    public ProjectColorSelectionViewComposer(ProjectColorSelectionViewModel projectColorSelectionViewModel, DefautColorSelectionViewComposer colorSelectionViewComposer) : base(projectColorSelectionViewModel)
    {
        colorSelectionViewComposer.ViewName = "ProjectColorSelectionView";
        AddViewComposerToRegion("ColorSelectionView", colorSelectionViewComposer);
    }
}
