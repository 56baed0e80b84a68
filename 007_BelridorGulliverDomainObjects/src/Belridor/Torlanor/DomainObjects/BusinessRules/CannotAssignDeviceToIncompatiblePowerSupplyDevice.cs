/*
 * Stops devices and shades from being tied to a power supply whose power types do not fit them.
 * For commands, it checks placing a device on a power supply output, assigning a shade zone to a
 * shade group, and changing the shade type of every shade in the project. For property sets, it
 * checks changes to shade type, assigned fixture and shade operator. Every shade check goes
 * through CheckIfShadeOperatorCanBeSet, which derives the shade's power types and looks for any
 * match on the supply. SetTokenReplacementValues fills the message token after shade type checks.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
  /// <summary>
  /// This business rule is responsible for cannot assign device to incompatible power supply device category system.
  /// </summary>
  internal class CannotAssignDeviceToIncompatiblePowerSupplyDevice : PreValidationBusinessRuleBase
  {
    #region Constructor

    /// <summary>
    /// private constructor for CannotAssignDeviceToIncompatiblePowerSupplyDevice
    /// </summary>
    /// <param name="commandType">IMPORTANT: If you pass commandType as null, that means the business rule will be executed on domain object Property set</param>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    /// <param name="tokenReplacementValues">Replacement values for tokens in I18N string</param>
    private CannotAssignDeviceToIncompatiblePowerSupplyDevice(Type commandType, Type domainObjectType, 
      I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues)
        : base(commandType, domainObjectType, errorMessageStringKey, tokenReplacementValues)
    {
      // Sets the error code reported when this rule fails; the other constructor sets the same
      // code.
      businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignDeviceToIncompatiblePowerSupplyDevice;
    }

    /// <summary>
    /// Method for creation of CannotAssignDeviceToIncompatiblePowerSupplyDevice class
    /// </summary>
    /// <param name="commandType">IMPORTANT: If you pass commandType as null, that means the business rule will be executed on domain object Property set</param>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    /// <param name="tokenReplacementValues">Replacement values for tokens in I18N string</param>
    /// <returns>object of type CannotAssignDeviceToIncompatiblePowerSupplyDevice</returns>
    public static CannotAssignDeviceToIncompatiblePowerSupplyDevice Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues)
    {
      return new CannotAssignDeviceToIncompatiblePowerSupplyDevice(commandType, domainObjectType, errorMessageStringKey, tokenReplacementValues);
    }

    /// <summary>
    /// private constructor for CannotAssignDeviceToIncompatiblePowerSupplyDevice
    /// </summary>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="propertyName">IMPORTANT: If you pass propertyName as null, that means that command execution will check against target type only</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    /// <param name="tokenReplacementValues">Replacement values for tokens in I18N string</param>
    private CannotAssignDeviceToIncompatiblePowerSupplyDevice(Type domainObjectType, string propertyName, 
      I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues)
        : base(domainObjectType, propertyName, errorMessageStringKey, tokenReplacementValues)
    {
      businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignDeviceToIncompatiblePowerSupplyDevice;
    }

    /// <summary>
    /// Method for creation of CannotAssignDeviceToIncompatiblePowerSupplyDevice class
    /// </summary>
    /// <param name="domainObjectType">IMPORTANT: If you pass domainObjectType as null, that means that command execution will not check against target type</param>
    /// <param name="propertyName">IMPORTANT: If you pass propertyName as null, that means that command execution will check against target type only</param>
    /// <param name="errorMessageStringKey">Container for the business rule violation error message set by the command</param>
    /// <param name="tokenReplacementValues">Replacement values for tokens in I18N string</param>
    /// <returns>object of type CannotAssignDeviceToIncompatiblePowerSupplyDevice</returns>
    public static CannotAssignDeviceToIncompatiblePowerSupplyDevice Create(Type domainObjectType, string propertyName, 
      I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues)
    {
      return new CannotAssignDeviceToIncompatiblePowerSupplyDevice(domainObjectType, propertyName, errorMessageStringKey, tokenReplacementValues);
    }

    #endregion

    #region Protected Methods

    /// <summary>
    ///Method to validate CannotAssignDeviceToIncompatiblePowerSupplyDevice business rule
    /// </summary>
    /// <param name="command">The command passed to the command executer</param>
    /// <param name="target">The domain object against which the business rule will be validated</param>
    /// <returns>True if valid, False otherwise</returns>
    protected override bool ValidateRule(ICommand command, IDomainObject target)
    {
      bool isValid = true;
      if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
      {
        var assignAndReArrangeDevicesOnPowerSupplyOutputCommand = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
        // The power supply is the parent device of the output named by the command, not the
        // target.
        DomainDeviceBase powerSupply = assignAndReArrangeDevicesOnPowerSupplyOutputCommand.PowerSupplyOutput.BelridorParent as DomainDeviceBase;
        // Eg. binding a power supply with two devices - 1) 3 series keypad 2) 2 series keypad. User will be prevented from rearranging
        DomainDeviceBase deviceToMove = assignAndReArrangeDevicesOnPowerSupplyOutputCommand.DeviceToMove;
        isValid = deviceToMove.IsDeviceCompatibleWithPowerSupply(powerSupply);

        // A shade enclosure refused by a supply that has shade power info throws a more specific
        // pre-validation error instead of returning false. Other incompatible devices just fail
        // with this rule's own message.
        if(!isValid && deviceToMove.IsShadeEnclosureDevice() && powerSupply.ModelInfo.ShadePowerSupplyInfo != null)
        {
          throw new PreValidationException(I18NStringKey.BusinessRule_AssignDevicesOnPowerSupplyOutput_DistributedPower_HeterogenousSFShadeAssignment);
        }
      }
      else if (command is AssignItemCommand)
      {
        var assignItemCommand = (AssignItemCommand)command;
        if (assignItemCommand.Child is DomainDeviceBase)
        {
          // For a device assignment the target is cast to PowerSupplyOutput, and its parent device
          // is the supply.
          var powerSupply = ((PowerSupplyOutput) target).BelridorParent as DomainDeviceBase;
          var device = (DomainDeviceBase) assignItemCommand.Child;
          isValid = device.IsDeviceCompatibleWithPowerSupply(powerSupply);

          if (!isValid && device.IsShadeEnclosureDevice() && powerSupply.ModelInfo.ShadePowerSupplyInfo != null)
          {
            throw new PreValidationException(I18NStringKey.BusinessRule_AssignDevicesOnPowerSupplyOutput_DistributedPower_HeterogenousSFShadeAssignment);
          }
        }
        else if (assignItemCommand.Child is ShadeZone && target is ShadeGroup)
        {
          var zone = (ShadeZone)assignItemCommand.Child;
          var group = (ShadeGroup)target;
          // Assigning a zone to a group checks the zone's switch leg against the group's shade
          // type, as if that type were being set on it.
          isValid = CheckIfShadeOperatorCanBeSet(zone.AssociatedShadeSwitchLeg, group.ShadeType);
          SetTokenReplacementValues(isValid, ShadeTypeInfo.Fetch((uint)group.ShadeType));
        }
      }
      else if (command is ChangeShadeTypeForShadesInProject)
      {
        ShadeType shadeType = ((ChangeShadeTypeForShadesInProject)command).ShadeType;
        var shadeFixtures = Project.Fetch().GetShadeFixtures().OfType<ShadeFixture>();
        foreach (var fixture in shadeFixtures)
        {
          // Every switch leg of every shade fixture must accept the new type, and the first
          // failing fixture ends the loop.
          isValid = fixture.GetAssociatedShadeSwitchlegs().All(ssl => CheckIfShadeOperatorCanBeSet(ssl, shadeType));
          if (!isValid)
          {
            break;
          }
        }
        if (isValid)
        {
          // Switch legs whose first AssignedFixture entry is not user-defined are checked against
          // the new type as well. Only entry 0 is consulted.
          var unassignedSwitchLegs = Project.Fetch().GetRootArea().GetAllSwitchLegs()
                                           .OfType<ShadeSwitchLeg>()
                                           .Where(shadeSWL => !shadeSWL.AssignedFixture[0].IsUserDefined);
          foreach (var shadeSWL in unassignedSwitchLegs)
          {
            isValid = CheckIfShadeOperatorCanBeSet(shadeSWL, shadeType);

            if (!isValid)
            {
              break;
            }
          }

        }

      }
      return isValid;
    }

    /// <summary>
    ///Method to validate CannotAssignDeviceToIncompatiblePowerSupplyDevice business rule
    /// </summary>
    /// <param name="target">The domain object against which the business rule will be validated</param>
    /// <param name="propertyValue">The new value of the property to be set</param>
    /// <returns>True if valid, False otherwise</returns>
    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
      bool isValid = true;
      // The property checks apply only to these product types; on any other product every property
      // set passes.
      if (TorlanorConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
      {
        if (PropertyName == "ShadeType")
        {
          ShadeTypeInfo newShadeTypeInfo = ShadeTypeInfo.Fetch((uint)((ShadeType)propertyValue));
          if (target is ShadeFixture)
          {
            isValid = ((ShadeFixture)target).GetAssociatedShadeSwitchlegs()
                                            .All(ssl => CheckIfShadeOperatorCanBeSet(ssl, (ShadeType)propertyValue));
          }
          else if (target is ShadeGroup)
          {
            isValid =
              ((ShadeGroup)target).GetAssignedZones().All(shadeZone
                => CheckIfShadeOperatorCanBeSet(shadeZone.AssociatedShadeSwitchLeg, (ShadeType)propertyValue));
          }

          // The message token is refreshed from the new shade type whatever the result. Targets
          // other than a fixture or a group leave isValid true.
          SetTokenReplacementValues(isValid, newShadeTypeInfo);
        }
        else if (PropertyName == "AssignedFixture" && propertyValue is ShadeFixture)
        {
          // The shade type comes from the fixture being assigned. The check asks whether the
          // target's switch legs could run with that fixture's type.
          ShadeType newShadeType = ((ShadeFixture)propertyValue).ShadeType;
          ShadeTypeInfo newShadeTypeInfo = ShadeTypeInfo.Fetch((uint)newShadeType);
          if (target is ShadeSwitchLeg)
          {
            ShadeSwitchLeg shade = (ShadeSwitchLeg)target;
            isValid = CheckIfShadeOperatorCanBeSet(shade, newShadeType);
          }
          else if (target is ShadeGroup)
          {
            isValid =
              ((ShadeGroup)target).GetAssignedZones().All(
                shadeZone => CheckIfShadeOperatorCanBeSet(shadeZone.AssociatedShadeSwitchLeg, newShadeType));
          }
          else if (target is FixtureAssignment)
          {
            // A FixtureAssignment's parent is cast to the ShadeSwitchLeg it belongs to.
            ShadeSwitchLeg shadeSwitchLeg = (ShadeSwitchLeg)((FixtureAssignment)target).BelridorParent;
            isValid = CheckIfShadeOperatorCanBeSet(shadeSwitchLeg, newShadeType);
          }
          SetTokenReplacementValues(isValid, newShadeTypeInfo);
        }

        else if (PropertyName == "ShadeOperator")
        {
          // An operator change keeps the shade's current type and tests only the new operator; no
          // message token is set here.
          ShadeSwitchLeg shade = (ShadeSwitchLeg)target;
          isValid = CheckIfShadeOperatorCanBeSet(shade, (ShadeOperatorType)propertyValue);

        }
      }
      return isValid;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Returns true when the shade is not on a zonable controller, or that controller's device is
    /// not on a power supply output, because then there is no supply to compare against.
    /// </summary>
    private bool CheckIfShadeOperatorCanBeSet(ShadeSwitchLeg shade, Enum propertyValue)
    {
      bool toReturn = true;

      if (shade.ZonableControllerAssignedTo != null)
      {
        DomainDeviceBase device = (DomainDeviceBase)shade.ZonableControllerAssignedTo.BelridorParent;
        if (device.PowerSupplyOutputAssignedTo != null)
        {
          DomainDeviceBase powerSupplyDevice = (DomainDeviceBase)device.PowerSupplyOutputAssignedTo.BelridorParent;
          ShadeType newShadeType = shade.ShadeType;
          // Stays at the zero value if propertyValue is neither a ShadeOperatorType nor a
          // ShadeType.
          ShadeOperatorType newShadeOperatorType = 0;

          ShadeTypeInfo newShadeTypeInfo = ShadeTypeInfo.Fetch((uint)newShadeType);
          if (propertyValue is ShadeOperatorType)
          {
            newShadeOperatorType = (ShadeOperatorType)propertyValue;
          }
          else if (propertyValue is ShadeType)
          {
            // For a new shade type the operator is chosen for it. It takes the operator type
            // preference if the new type lists that operator as compatible, otherwise the first
            // compatible type, or the zero value if the list is empty.
            newShadeTypeInfo = ShadeTypeInfo.Fetch((uint)((ShadeType)propertyValue));

            ShadeOperatorType shadeOpTypeFromPreference = (ShadeOperatorType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.TransitionalPreferenceType, PreferenceTypes.ShadeOpTypePrefAtomic);

            List<ShadeOperatorType> compatibleOperatorTypes = newShadeTypeInfo.GetCompatibleOperatorTypes().ToList();

            if (compatibleOperatorTypes.Contains(shadeOpTypeFromPreference))
            {
              newShadeOperatorType = shadeOpTypeFromPreference;
            }
            else
            {
              newShadeOperatorType = compatibleOperatorTypes.FirstOrDefault();
            }
          }
          List<PowerType> shadePowerTypes = new List<PowerType>();

          if (newShadeTypeInfo != null)
          {
            // Power types depend on the communication type of the first assigned fixture, which is
            // cast to ShadeFixture.
            shadePowerTypes.AddRange(newShadeTypeInfo.GetPowerTypes(((ShadeFixture)shade.AssignedFixture.First()).ShadeCommunicationType, newShadeOperatorType));
          }

          // The shade is valid when at least one of its power types is offered by the supply. If
          // ShadeTypeInfo.Fetch gave null, the list is empty and Any returns false. Example: shade
          // power types {A, B} against supply {B} pass; against {C} they fail.
          toReturn = powerSupplyDevice.ModelInfo.ShadePowerSupplyInfo?.PowerTypes.Any(pt => shadePowerTypes.Contains(pt)) == true;
        }
      }
      return toReturn;
    }

    private void SetTokenReplacementValues(bool isValid, ShadeTypeInfo newShadeTypeInfo)
    {
      // The single token becomes the Roller display string when the check passed, the type info is
      // null or its group type is NotAssignable. In every other case it becomes the Unassignable
      // display string.
      tokenReplacementValues = (isValid || newShadeTypeInfo == null ||
                                newShadeTypeInfo.ShadeGroupType == ShadeGroupType.NotAssignable)
        ? new object[]{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Roller_DisplayString, (CultureInfo)null)}
        : new object[]{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Unassignable_DisplayString, (CultureInfo)null)};
    }
    #endregion
  }
}
