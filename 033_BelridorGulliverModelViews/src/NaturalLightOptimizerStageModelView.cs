/*
 * Adds a stage's row to the where-programmed tree, labelled with the stage type name and the
 * display string of the preset that holds it. The preset is found by matching the grandchildren of
 * this stage's where-programmed children against the preset containers of its programming model
 * view. The name is found by searching the parent optimizer's fade-fighter programming for this
 * stage's Id.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
  /// <summary>
  /// ModelView class that encapsulates logic & properties related to a  Natural Light Optimizer Stage.
  /// </summary>
  public class NaturalLightOptimizerStageModelView: DomainObjectModelViewBase, IParentModelViewType<NaturalLightOptimizerModelView, NaturalLightOptimizer>
    {
    internal NaturalLightOptimizerStage NaturalLightOptimizerStage => (NaturalLightOptimizerStage)DomainObject;

    /// <summary>
    /// The programming model associated with the Natural Light Optimizer Stage.
    /// </summary>
    public ProgrammingModel ProgrammingModel => NaturalLightOptimizerStage.ProgrammingModel;

    /// <summary>
    /// Traverse WhereProgrammed Tree for displaying in the Where Programmed grid
    /// </summary>
    public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
      {
      ProgrammingModelView programmingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(ProgrammingModel); 
      // Flattens two levels down, so presetList holds the grandchildren of this stage's
      // where-programmed children.
      List<DomainObjectModelViewBase> presetList = ChildItemsForWhereProgrammed.SelectMany(item => item.ChildItemsForWhereProgrammed).ToList();
      // Only the first matching container is used, so a stage adds at most one node.
      PresetContainerModelView preset = programmingModelView.PresetContainerModelViewCollection.Where(presetContainer => presetList.Contains(presetContainer.Preset)).FirstOrDefault();

      // No node is added when no container matches.
      if (preset != null)
        {
        var child = treeNode.AddChildNode();
        child.DisplayText = string.Format("{0} ({1})", GetNaturalLightOptimizerStageName(), preset.Preset.WhereProgrammedDisplayString());          
        }
      }   
    
    private string GetNaturalLightOptimizerStageName()
      {
      string nloStageName = string.Empty;

      // ParentModelView must be a NaturalLightOptimizerModelView, or the cast throws.
      foreach(var nloFF in ((NaturalLightOptimizerModelView)ParentModelView).NaturalLightOptimizerFadeFighterProgramming.Select(i => i).ToList())
        {
        if(nloFF.AssociatedNLOStages.Any(nloffStage => nloffStage.Id == Id))
          {
          nloStageName = BelridorEnum.GetValueString(nloFF.AssociatedNLOStages.FirstOrDefault(nloffStage => nloffStage.Id == Id).NaturalLightOptimizerStageType);
          break;
          }
        }

      // Empty when no programming entry lists this stage, in which case the label starts with the
      // space before the preset text.
      return nloStageName;
      }
    }
}
