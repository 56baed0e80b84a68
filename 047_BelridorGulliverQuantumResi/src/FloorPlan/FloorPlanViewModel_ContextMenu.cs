/*
 * Builds the context-menu entries that only make sense when several canvas shapes are selected,
 * and decides whether one graphical item can be marked as an emergency load. The menu builder
 * checks the selection against four cases in a fixed order: control stations, fixture assignments,
 * switch-leg groups, then areas when the product supports advanced canvas features. The first case
 * that every shape matches wins. The command objects are held by the view model and reused, so
 * each Header is set again just before its command is added.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
  public partial class FloorPlanViewModel
  {
    /// <summary>
    /// Returns an empty list when no case matches or a case's inner checks fail. The selection must
    /// not be empty: All is true on an empty sequence, so the first branch would be taken and
    /// First() would then have no element to read.
    /// </summary>
    private System.Collections.Generic.List<CanvasMenuItemViewModel> GenerateCommandsApplicableOnlyToMultipleItems(System.Collections.Generic.IList<Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape> selectedShapes)
    {
      System.Collections.Generic.List<CanvasMenuItemViewModel> ret = new System.Collections.Generic.List<CanvasMenuItemViewModel>();
      // If all the shapes are control station shapes, attach menu item
      // to gang the shapes
      if (selectedShapes.All(shape => shape.CanExistWithoutDomainObject == false && shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation))
      {
        ret.Add(GangDevicesCommand);
        // Receptacle support and switch legs are read from the first selected station alone and
        // stand for the whole selection.
        bool supportsReceptacleInCircuit = ((GraphicalControlStation)selectedShapes.First().ParentGraphicalItem).AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd.ModelInfo.SupportReceptacleInCircuit);
        IEnumerable<SwitchLeg> switchLegs = ((IGraphicalDomainObject)selectedShapes.First().ParentGraphicalItem).GetAllAssociatedSwitchLegs();
        // Append and split are offered only when the first station's legs reduce to exactly one
        // distinct switch leg. If it has two, the menu holds Gang alone.
        if (supportsReceptacleInCircuit && switchLegs.Distinct().Count() == 1)
        {
          IEnumerable<IDrawableShape> allAssociatedShapes = CoreInfrastructure.Singleton<SameCircuitLoadsStampingHandler>.Instance.GetAllAssociatedShapes(selectedShapes.First());
          // Every selected shape must be among the shapes that share a circuit with the first
          // shape; one outside shape drops both grouping entries.
          if (selectedShapes.All(shape => allAssociatedShapes.Contains(shape)))
          {
            AppendFixtureToFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GroupingAppendMenuAppendFixtureToDAImmediateOption, null);
            ret.Add(AppendFixtureToFixtureAssignmentCommand);
            // Split appears only for a strict subset of the circuit's shapes. For example,
            // selecting 2 of 3 associated shapes offers split, while selecting all 3 offers append
            // only.
            if (selectedShapes.Count() != allAssociatedShapes.Count())
            {
              SplitFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GroupingSplitMenuSplitFixtureToDAImmediateOption, null);
              ret.Add(SplitFixtureAssignmentCommand);
            }
          }
        }
      }
      else if (selectedShapes.All(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment))
      {
        IEnumerable<GraphicalFixtureAssignment> graphicalFAs = selectedShapes.Select(shape => shape.ParentGraphicalItem).OfType<GraphicalFixtureAssignment>();
        // All assignments must share the first one's BelridorParent; otherwise no entries are
        // added.
        if (graphicalFAs.All(gfa => gfa.AssociatedDomainObject.BelridorParent.Equals(graphicalFAs.First().AssociatedDomainObject.BelridorParent)))
        {
          OpenPopupCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PopupEditorMenuForFixtureAssignment, null);
          ret.Add(OpenPopupCommand);
          // Append needs every assignment to be new-style and its fixture to have no integrated
          // controller.
          if (graphicalFAs.All(gfa => gfa.IsNewStyleAssignment && !gfa.AssociatedDomainObject.AssignedFixture.HasIntegratedController))
          {
            AppendFixtureToFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GroupingAppendMenuAppendFixtureToDAImmediateOption, null);
            ret.Add(AppendFixtureToFixtureAssignmentCommand);

            // Split is hidden if, for any parent in the selection, all of that parent's graphical
            // fixture assignments are selected. For example, selecting 4 of a parent's 4
            // assignments gives no split, while selecting 3 of 4 offers it.
            if (!graphicalFAs.GroupBy(gra => gra.AssociatedDomainObject.BelridorParent).Any(grp => CoreInfrastructure.Singleton<SameCircuitLoadsStampingHandler>.Instance.GetAllGraphicalFixtureAssignment(grp.Key).All(gfa => ((IEnumerable<GraphicalDomainObjectBase>)graphicalFAs).Contains(gfa))))
            {
              SplitFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GroupingSplitMenuSplitFixtureToDAImmediateOption, null);
              ret.Add(SplitFixtureAssignmentCommand);
            }
          }
        }
      }
      else if (selectedShapes.All(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup))
      {
        IEnumerable<GraphicalSwitchLegGroup> graphicalSWLGs = selectedShapes.Select(shape => shape.ParentGraphicalItem).OfType<GraphicalSwitchLegGroup>();

        // Each switch-leg group must share at least one switch leg, compared by reference, with
        // the first selected group.
        if (graphicalSWLGs.All(gSWLG => gSWLG.AssociatedDomainObject.GetAssociatedSwitchLegs().Any(swl => graphicalSWLGs.First().AssociatedDomainObject.GetAssociatedSwitchLegs().Any(firstSwl => (object)firstSwl == (object)swl))))
        {
          AppendFixtureToFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GroupingAppendMenuAppendFixtureToDAImmediateOption, null);
          ret.Add(AppendFixtureToFixtureAssignmentCommand);

          // Uses the first leg of the first group that allows more than one fixture. Split is
          // offered when that leg has more groups than there are selected shapes, such as 5 groups
          // against 3 shapes.
          if (graphicalSWLGs.First().AssociatedDomainObject.GetAssociatedSwitchLegs().First(swl => swl.CanAllowSingleFixtureOnly == false).GetAssociatedSwitchLegGroups().Count() > selectedShapes.Count())
          {
            SplitFixtureAssignmentCommand.Header = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GroupingSplitMenuSplitFixtureToDAImmediateOption, null);
            ret.Add(SplitFixtureAssignmentCommand);
          }
        }
      }
      else if (ProductTypeExtensionMethods.DoesSupportCanvasAdvanceFeatures(GulliverConfiguration.Instance.ProductType))
      {
        // Add is offered only when every shape is a non-instance area; a mixed selection returns
        // an empty list.
        if (selectedShapes.All(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area && ((GraphicalArea)shape.ParentGraphicalItem).AssociatedDomainObject.IsInstanceArea == false))
        {
          ret.Add(AddRFICommand);
        }
      }

      return ret;
    }

    /// <summary>
    /// Starts from false and returns false whenever fixtures are not visible on the canvas for the
    /// configured product type.
    /// </summary>
    private bool IsSetAsEmergencySupported(GraphicalObjectBase graphicalItem)
    {
      bool isSupported = false;
      if (ProductTypeExtensionMethods.IsFixturesVisibleOnCanvas(GulliverConfiguration.Instance.ProductType))
      {
        if (graphicalItem.GraphicalItemType.IsFixture())
        {
          if (graphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
          {
            isSupported = ((GraphicalFixtureAssignment)graphicalItem).AssociatedDomainObject.AssignedFixture.LoadType.DoesSupportEmergency();
          }
          else
          {
            // Fixture item types other than fixture assignments are always supported here.
            isSupported = true;
          }
        }
        else if (graphicalItem.GraphicalItemType == GraphicalItemType.Enclosure)
        {
          // True when at least one device is not always-emergency and can be set as emergency; an
          // enclosure with no devices gives false.
          isSupported = ((GraphicalEnclosure)graphicalItem).AssociatedDomainObject.ObservableEnclosureDevices.Any(device => !device.IsAlwaysEmergency() && device.CanSetAsEmergency());
        }
        else if (graphicalItem.GraphicalItemType == GraphicalItemType.ControlStation)
        {
          isSupported = ((GraphicalControlStation)graphicalItem).AssociatedDomainObject.ObservableControlStationDevices.Any(device => !device.IsAlwaysEmergency() && device.CanSetAsEmergency());
        }
      }

      return isSupported;
    }
  }
}
