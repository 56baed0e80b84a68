/*
 * Stops a switch leg from being linked to an auto-added enclosure device whose link already
 * carries an integrated control switch leg, unless the new leg is integrated too or shares that
 * leg's group. Only AssignToLinkCommand with a SwitchLeg target is inspected; everything else
 * passes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
  /// <summary>
  /// This class is responsible for CannotAssignExternalLoadOnFixtureController business rule validation
  /// </summary>
  internal class CannotAssignExternalLoadOnFixtureController : PreValidationBusinessRuleBase
  {
    #region Constructors

    /// <summary>
    /// private constructor for CannotAssignExternalLoadOnFixtureController
    /// </summary>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="commandType">IMPORTANT: If you pass commandType as null, that means the business rule will be executed on domain object Property set</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    private CannotAssignExternalLoadOnFixtureController(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
      : base(commandType, domainObjectType, errorMessageStringKey)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// Method for creation of CannotAssignExternalLoadOnFixtureController class
    /// </summary>
    /// <param name="domainObjectType">Type of the target</param>
    /// <param name="commandType">The command type for which this instance is created</param>
    /// <param name="errorMessageStringKey">The error message string key</param>
    /// <returns>object of type CannotAssignExternalLoadOnFixtureController</returns>
    public static CannotAssignExternalLoadOnFixtureController Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
    {
      // Arguments arrive with the domain object type first, and the constructor reorders them for
      // the base.
      return new CannotAssignExternalLoadOnFixtureController(domainObjectType, commandType, errorMessageStringKey);
    }

    /// <summary>
    ///Method to validate CannotAssignExternalLoadOnFixtureController business rule
    /// </summary>
    /// <param name="command">The command passed to the command executer</param>
    /// <param name="target">The domain object against which the business rule will be validated</param>
    /// <returns>True if valid, False otherwise</returns>
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
      bool isValid = true;
      if (command is AssignToLinkCommand)
      {
        Link link = ((AssignToLinkCommand) command).Link;
        if (target is SwitchLeg)
        {
          SwitchLeg switchLeg = (SwitchLeg) target;
          // Only links owned by an EnclosureDevice that was auto-added with its load are checked.
          if (link.GetOwnerLinkNode().BelridorParent is EnclosureDevice && ((EnclosureDevice)link.GetOwnerLinkNode().BelridorParent).IsAutoAddedWithLoad)
          {
            // The first switch leg returned by GetAssignedSwitchLegsOnLink(true) stands for the
            // enclosure device.
            SwitchLeg switchLegOfEnclosureDevice = link.GetAssignedSwitchLegsOnLink(true).FirstOrDefault();
            // The assignment is refused when the enclosure's leg is integrated control and the
            // incoming leg is not. It is still allowed if both legs have group associations whose
            // first entries share the same parent. Example: an integrated leg and a plain leg in
            // the same switch leg group pass; in different groups, or with either one ungrouped,
            // they fail.
            if (switchLegOfEnclosureDevice != null &&
              switchLegOfEnclosureDevice.IsIntegratedControlSwitchleg && !switchLeg.IsIntegratedControlSwitchleg &&
              !(switchLegOfEnclosureDevice.GetAssignedSwitchLegGroupSwitchLegAssociations().Any() &&
              switchLeg.GetAssignedSwitchLegGroupSwitchLegAssociations().Any() &&
              (switchLegOfEnclosureDevice.GetAssignedSwitchLegGroupSwitchLegAssociations()[0].BelridorParent == switchLeg.GetAssignedSwitchLegGroupSwitchLegAssociations()[0].BelridorParent)))              
            {
              isValid = false;
            }
          }
        }
      }
      // Other commands, other targets and links with no assigned leg stay valid.
      return isValid;
    }

    #endregion

  }
}
