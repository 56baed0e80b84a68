/*
 * Blocks adding or moving a sheet so that it sits directly under the root area. The check runs
 * only when the configured product supports advanced canvas features. ValidateRule works out a
 * parent and a child area from whichever supported command is running. For plain add and move
 * commands the target is the parent. The graphical add command supplies its own parent, and the
 * sheet command is decided on its own. A child counts only when it is an Area, and a false result
 * reports the error code set in the constructor.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using System;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
  /// <summary>
  /// This class is responsible for CannotAddSheetDirectlyUnderRootArea business rule validation
  /// </summary>
  internal class CannotAddSheetDirectlyUnderRootArea : PreValidationBusinessRuleBase
  {
    #region Constructors

    /// <summary>
    /// private constructor for CannotAddSheetDirectlyUnderRootArea
    /// </summary>
    /// <param name="commandType">IMPORTANT: If you pass commandType as null, that means the business rule will be executed on domain object Property set</param>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    private CannotAddSheetDirectlyUnderRootArea(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
    {
      // Sets the error code reported when this rule fails.
      businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAddSheetDirectlyUnderRootArea;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Method for creation of CannotAddSheetDirectlyUnderRootArea class
    /// </summary>
    /// <param name="commandType">The command type for which this instance is created</param>
    /// <param name="domainObjectType">Type of the target</param>
    /// <param name="errorMessageStringKey">The error message string key</param>
    /// <returns>object of type CannotAddSheetDirectlyUnderRootArea</returns>
    public static CannotAddSheetDirectlyUnderRootArea Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
    {
      return new CannotAddSheetDirectlyUnderRootArea(commandType, domainObjectType, errorMessageStringKey);
    }

    #endregion Methods

    #region Protected Methods

    /// <summary>
    ///Method to validate CannotAddSheetDirectlyUnderRootArea business rule
    /// </summary>
    /// <param name="command">The command passed to the command executer</param>
    /// <param name="target">The domain object against which the business rule will be validated</param>
    /// <returns>True if valid, False otherwise</returns>
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
      // Products without advanced canvas features never get this restriction, so every command
      // passes.
      if (!TorlanorConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
      {
        return true;
      }

      // For add and move commands the target is taken as the prospective parent area.
      Area parent = target as Area;
      Area child = null;

      if (command is AddNewChildCommand)
      {
        child = ((AddNewChildCommand)command).Child as Area;
      }
      else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
      {
        AddNewGraphicalObjectAndAssociatedDomainObjectCommand newGraphicalArea = command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
        // The graphical add command carries its own parent, which replaces the target. The child
        // area is reached through the new graphical sheet's associated domain object, and stays
        // null if the new child is not a GraphicalArea.
        parent = newGraphicalArea.ParentObject as Area;
        GraphicalArea sheet = newGraphicalArea.NewChild as GraphicalArea;
        if (sheet != null)
        {
          child = (Area)sheet.AssociatedDomainObject;
        }
      }
      else if (command is MoveChildCommand)
      {
        child = ((MoveChildCommand)command).Child as Area;
      }
      else if (command is MoveBeforeOrAfterChildCommand)
      {
        child = ((MoveBeforeOrAfterChildCommand)command).Child as Area;
      }
      else if (command is AddNewGraphicalSheetCommand)
      {
          // This command is judged by the new area's own BelridorParent rather than the target, and
          // IsSheet is not consulted. Any area whose parent is the root is refused, and the method
          // returns here without reaching the shared check below.
          child = ((AddNewGraphicalSheetCommand)command).AssociatedDomainObject as Area;
          if (child != null && (child.BelridorParent as Area).IsRoot)
          {
              return false;
          }

          return true;
      }

      // Only a sheet under the root is refused. A non-sheet area under the root, a sheet deeper in
      // the tree, or a command that yielded no Area child all pass.
      if (child != null && child.IsSheet() && parent.IsRoot)
      {
        return false;
      }

      return true;
    }

    #endregion Protected Methods
  }
}
