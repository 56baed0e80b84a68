/*
 * Checks that a phantom HVAC zone's UniqueID is not already used by another phantom zone on the
 * same CoolMaster enclosure device, both when the property is edited and when a switch leg is
 * assigned to a controller. Both ValidateRule overloads find a controller whose BelridorParent is
 * the enclosure device and pass it to IsUIDUniqueForThirdPartyHVACDevice, which walks that
 * enclosure's switch-leg controllers looking for a clash. Two IDs clash when they match ignoring
 * case, or when both parse as floats with equal values. An empty UniqueID is never checked and
 * always passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents the unique phantom HVAC zone unique id per cool master  business rule
    /// </summary>
    internal class UniquePhantomHVACZoneUniqueIDPerCoolMaster : PreValidationBusinessRuleBase
    {
        #region Private Constructors
        /// <summary>
        /// Class constructor for Business rule to determine whether unique id is unique phantom HVAC zone unique id per cool master
        /// </summary>
        /// <param name="domainObjectType">Domain object</param>
        /// <param name="propertyName">Property user is editing </param>
        /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        private UniquePhantomHVACZoneUniqueIDPerCoolMaster(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Class constructor for Business rule to determine whether unique id is unique phantom HVAC zone unique id per cool master
        /// </summary>
        /// <param name="domainObjectType">Domain object</param>
        /// <param name="commandType">Command</param>
        /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        private UniquePhantomHVACZoneUniqueIDPerCoolMaster(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion Private Constructors

        #region Public Methods

        /// <summary>
        /// Public factory method.
        /// </summary>
        /// <param name="domainObjectType">Domain object</param>
        /// <param name="propertyName">Property user is editing </param>
        /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        /// <returns></returns>
        public static UniquePhantomHVACZoneUniqueIDPerCoolMaster Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // This is the property-edit overload; a string second argument is what tells it apart
            // from the command overload below.
            return new UniquePhantomHVACZoneUniqueIDPerCoolMaster(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Public factory method.
        /// </summary>
        /// <param name="domainObjectType">Domain object</param>
        /// <param name="commandType">Command</param>
        /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        /// <returns></returns>
        public static UniquePhantomHVACZoneUniqueIDPerCoolMaster Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Arguments arrive as (commandType, domainObjectType) but the private constructor
            // takes them the other way round and swaps them back for the base, so both paths end
            // at base(commandType, domainObjectType).
            return new UniquePhantomHVACZoneUniqueIDPerCoolMaster(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Validates the provided property value against business rule criteria
        /// </summary>
        /// <param name="target">The domain object on which the rule applies</param>
        /// <param name="propertyValue">Value of the property that is to be validated as a string</param>
        /// <returns>True if validation is successful. False otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Defaults to valid, so an empty value, or a zone whose first switch leg has no
            // controller, passes.
            bool isUIDValid = true;
            // propertyValue is cast to string, so the edited property is expected to carry a
            // string.
            if ((string)propertyValue != string.Empty)
            {
                var domainObject = target as PhantomHVACZone;
                // The zone is expected to be a PhantomHVACZone with at least one assigned switch
                // leg, since First throws on an empty sequence; only the first leg's controller is
                // consulted.
                ZonableControllerBase ctrl = domainObject.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo;
                // A zone not yet on a controller has no siblings to clash with.
                if (ctrl != null)
                {
                    isUIDValid = IsUIDUniqueForThirdPartyHVACDevice(ctrl, domainObject, propertyValue);
                }
            }
            return isUIDValid;
        }

        /// <summary>
        /// Validates the provided property value against business rule criteria
        /// </summary>
        /// <param name="zonableController">Cool master device to validate the phantom hvac zone ID against </param>
        /// <param name="phantomHVACZone">Phantom HVAC zone to check the duplicates for</param>
        /// <param name="propertyValue">Value of the property that is to be validated as a string</param>
        /// <returns>True if validation is successful. False otherwise.</returns>
        private bool IsUIDUniqueForThirdPartyHVACDevice(ZonableControllerBase zonableController, Zone phantomHVACZone, object propertyValue)
        {
            // The scan spans every switch-leg controller under this enclosure device, so
            // uniqueness holds per device, not per project.
            EnclosureDevice ed = zonableController.BelridorParent as EnclosureDevice;
            float enteredNumericUniqueID = float.MinValue;
            float selectedNumericUniqueID = float.MinValue;
            // selectedNumericUniqueID holds the value being validated; enteredNumericUniqueID is
            // reused as the out target for each candidate zone's ID inside the query.
            bool isUniqueIDNumeric = float.TryParse((string)propertyValue, out selectedNumericUniqueID);
            // Every assigned switch leg's zone must be a PhantomHVACZone, because Cast throws on
            // any other type; the zone under validation is skipped by reference. Example: "5"
            // against a sibling with "5.0" clashes numerically (5 == 5), "Zone" against "ZONE"
            // clashes by the case-insensitive compare, and "A5" against "a5" clashes only by text.
            var phantomHVACZones = ed.ChildSwitchLegControllers.Where(slc => slc.AssignedSwitchLeg != null).
                Select(p => p.AssignedSwitchLeg.AssociatedZone).Cast<PhantomHVACZone>().
                Where(p => p != phantomHVACZone && (string.Compare(p.UniqueID, (string)propertyValue, true) == 0 || (isUniqueIDNumeric &&
                    float.TryParse(p.UniqueID, out enteredNumericUniqueID) && enteredNumericUniqueID == selectedNumericUniqueID)));
            // Any zone left after filtering is a duplicate, so the ID is valid only when the
            // sequence is empty.
            return phantomHVACZones.Count() <= 0;
        }
        /// <summary>
        /// Validates the domain object against command and business rule criteria
        /// </summary>
        /// <param name="command">The command (is null if validation is targeted for object creation)</param>
        /// <param name="target">The domainobject on which the rule applies</param>
        /// <returns>True if rule is satisfied, false if not</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isUIDValid = true;

            // Only item assignments are checked; every other command passes.
            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                if (target is SwitchLegController)
                {
                    var sctrlr = (SwitchLegController)target;
                    var belridorParent = ((DomainDeviceBase)(sctrlr.BelridorParent));
                    // Applies only when the controller's parent device is an enclosure device of
                    // type CoolMaster; controllers on other devices pass.
                    if (belridorParent != null && sctrlr != null && belridorParent.ModelInfo.EnclosureDeviceInfo != null 
                        && belridorParent.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CoolMaster)
                    {
                        // The assigned child is expected to be a SwitchLeg; if its zone is not a
                        // PhantomHVACZone the result is null and the assignment passes.
                        PhantomHVACZone domainObject = (assignItemCommand.Child as SwitchLeg).AssociatedZone as PhantomHVACZone;
                        if (domainObject != null && domainObject.UniqueID != string.Empty)
                        {
                            // The target controller itself is passed in, so its parent enclosure
                            // is scanned and the zone being assigned is excluded from comparison
                            // with itself.
                            isUIDValid = IsUIDUniqueForThirdPartyHVACDevice(sctrlr, domainObject, domainObject.UniqueID);
                        }
                    }
                }
            }
            return isUIDValid;
        }

        #endregion Protected Methods
    }
}
