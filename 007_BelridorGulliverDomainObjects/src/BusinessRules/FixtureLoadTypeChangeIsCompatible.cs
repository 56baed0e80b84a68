/*
 * Decides whether a new load type can be given to a fixture or fixture group without clashing with
 * the zones that control it. A property change and a command both end in ValidateFixture, which
 * picks the smart-lamp check or the assignment check from the fixture's current load type.
 * Ordinary fixture groups test every fixture against the same load type. White-tunable groups
 * split the chosen load type into a color and an intensity load type and send each matching
 * fixture back through the property path. A zone only limits the change when it also controls
 * other fixtures.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validates set of <see cref="LoadType"/> of <see cref="Fixture"/>
    /// </summary>
    internal class FixtureLoadTypeChangeIsCompatible : PreValidationBusinessRuleBase
    {
        #region Constructor(s)
        /// <summary>
        /// Constructor to validate a property
        /// </summary>
        /// <param name="domainObjectType">Domain object type to which the business rule should be applied</param>
        /// <param name="propertyName">Name of the property that should trigger this rule. If this is <see cref="Null"/>, rule will be fired each time property of <see cref="domainObjectType"/> is accessed.</param>
        /// <param name="errorMessageStringKey">I18N string key of associated error message</param>
        private FixtureLoadTypeChangeIsCompatible(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Both constructors set the same error code, so a failure carries one code whichever
            // trigger fired the rule.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FixtureLoadTypeChangeIsCompatible;
        }

        /// <summary>
        /// Constructor to validate command
        /// </summary>
        /// <param name="domainObjectType">Domain object to be validated</param>
        /// <param name="commandType">TYpe of <see cref="ICommand"/> that should trigger this rule</param>
        /// <param name="errorMessageStringKey">I18N string key of associated error message</param>
        private FixtureLoadTypeChangeIsCompatible(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FixtureLoadTypeChangeIsCompatible;
        }
        #endregion

        #region Create
        /// <summary>
        /// Creates an instance of Business Rule
        /// </summary>
        /// <param name="domainObjectType">Domain object type to which the business rule should be applied</param>
        /// <param name="propertyName">Name of the property that should trigger this rule. If this is <see cref="Null"/>, rule will be fired each time property of <see cref="domainObjectType"/> is accessed.</param>
        /// <param name="errorMessageStringKey">I18N string key of associated error message</param>
        /// <returns></returns>
        public static FixtureLoadTypeChangeIsCompatible Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new FixtureLoadTypeChangeIsCompatible(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Creates an instance of Business Rule
        /// </summary>
        /// <param name="domainObjectType">Domain object type to which the business rule should be applied</param>
        /// <param name="commandType">Type of <see cref="ICommand"/> that should trigger this rule</param>
        /// <param name="errorMessageStringKey">I18N string key of associated error message</param>
        public static FixtureLoadTypeChangeIsCompatible Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new FixtureLoadTypeChangeIsCompatible(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Property-triggered path: propertyValue must be a LoadType, since the cast throws for
        /// anything else. Targets that are neither Fixture nor FixtureGroup always pass.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            LoadType loadTypeToSet = (LoadType) propertyValue;

            if (target is Fixture)
            {
                // Check if defining a smart lamp's load type is allowed
                // Situation where smart lamps are being controlled by a single zone.
                Fixture fixtureUnderTest = (Fixture) target;
                // The fixture is judged against the new load type, but ValidateFixture picks its
                // branch from the load type the fixture has now.
                return ValidateFixture(fixtureUnderTest, loadTypeToSet);
            }
            else if(target is FixtureGroup)
            {
                FixtureGroup fixtureGroup = (FixtureGroup) target;
                if (!fixtureGroup.IsWhiteTunableFixtureGroup)
                {
                    // Every assigned fixture must accept the same load type, and All returns true
                    // for a group with no fixtures.
                    return fixtureGroup.ObservableAssignedFixtures.All(fix => ValidateFixture(fix, loadTypeToSet));
                }
                else if (fixtureGroup.IsWhiteTunableFixtureGroup)
                {
                    // A white-tunable group only passes when both its color-temperature fixtures
                    // and its intensity fixtures pass, each against its own derived load type.
                    if (!ValidateWhiteTuningFixtureGroup(fixtureGroup, loadTypeToSet))
                        return false;
                }
            }
            return true;
        }

        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            LoadType colorTuningLoadType;
            LoadType intensityLoadType;

            bool isValidFixtureGroup = true;
            // The chosen load type is split into the color-tuning and intensity load types the
            // group's two kinds of fixture would get. Fixtures that are neither color-temperature
            // nor intensity loads are not checked at all.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);

            // Each fixture goes back through the property-path ValidateRule, which lands in the
            // Fixture branch and so in ValidateFixture.
            isValidFixtureGroup = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad())
                .All(fixture => this.ValidateRule(fixture, colorTuningLoadType));

            // The intensity pass only runs when every color-temperature fixture passed, so the
            // first failure ends the check.
            if (isValidFixtureGroup)
            {
                isValidFixtureGroup = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune())
                    .All(fixture => this.ValidateRule(fixture, intensityLoadType));
            }
           
            return isValidFixtureGroup;
        }

        private bool ValidateFixture(Fixture fixture, LoadType loadTypeToSet)
        {
            bool returnVal = true;
            if (fixture != null)
            {
                // A fixture whose current load type supports smart lamps is checked through the
                // zones of its smart lamps. Any other fixture is checked through the zones of its
                // assignments. A null fixture passes.
                if (fixture.LoadType.SupportsSmartLamp())
                {
                    returnVal = ValidateSmartLamps(fixture, loadTypeToSet);
                }
                else
                {
                    returnVal = ValidateFixtureAssignments(fixture, loadTypeToSet);
                }
            }
            return returnVal;
        }

        private bool ValidateSmartLamps(Fixture fixture, LoadType loadTypeToSet)
        {
            // smart lamp
            var associatedZones = fixture.GetSmartLamps().Select(smartLamp => smartLamp.GetAssociatedZone()).Distinct();

            foreach (var zone in associatedZones)
            {
                // if a zone contains other fixtures, then we can't allow the zone to be used to control smart lamps
                // OR if the new load type of the fixture doesn't match the control type of the zone
                // OR if the smart lamp load type and the zone zone load type are the same
                bool containsOtherFixtures =
                    zone.GetAssignedZonables().Any(
                        zonable => zonable.GetAssociatedFixtures().FirstOrDefault() != fixture);
                // A zone that only serves this fixture never blocks the change. Only zones shared
                // with other fixtures are tested.
                if (containsOtherFixtures)
                {
                    // For example, the change passes this test when the new load type maps to the
                    // zone's ControlType and both the new load type and the zone's load type
                    // support smart lamps, or both do not.
                    bool doZoneAndFixtureLoadTypeMatch =
                        Belridor.Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetControlTypeForGivenLoadType(loadTypeToSet) ==
                        zone.ControlType && loadTypeToSet.SupportsSmartLamp() == zone.LoadType.SupportsSmartLamp();

                    // Processor legs prefer that smartlamp load types are of a different kind than the fixture
                    // having this check later to not interfere with above business rule
                    bool loadsWithSameControlTypeCannotBeZoned = VerifyLoadsWithSameControlTypeCannotBeZoned(zone.LoadType,
                        loadTypeToSet);

                    // Either a control-type mismatch or the forbidden pairing found by
                    // VerifyLoadsWithSameControlTypeCannotBeZoned rejects the change at the first
                    // zone that shows it.
                    if (!doZoneAndFixtureLoadTypeMatch || loadsWithSameControlTypeCannotBeZoned)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool ValidateFixtureAssignments(Fixture fixture, LoadType loadTypeToSet)
        {
            // The parents of all the fixture's assignments that are IZonable are grouped by their
            // zone. A null key stands for assignments with no zone, and those are skipped.
            foreach(var assignmentGrouping in fixture.GetAllFixtureAssignments().Select(e=>e.BelridorParent).OfType<IZonable>().GroupBy(za => za.AssociatedZone))
            {
                // Only a zone that holds more than one distinct fixture is checked, and its
                // ControlType must then equal the control type of the new load type.
                if(assignmentGrouping.Key != null && assignmentGrouping.Key.AssignedFixture.Distinct().Count() > 1)
                {
                    if(Belridor.Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetControlTypeForGivenLoadType(loadTypeToSet)
                                            !=
                                            assignmentGrouping.Key.ControlType)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Command-triggered path. Any command and target pair other than the two handled here
        /// passes.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool returnVal = true;
            
            //When a white tuning fixture type is changed from one fixture to another, validation should be done on the web side for white tuning fixtures
            //This is so that validation is done for each changed fixture instead of validating only the first one in the list, like it does here
            if (command is UpdateWhiteTuningFixtureGroupDataCommand && target is FixtureGroup)
            {
                WhiteTuningFixtureGroupData data = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;

                // go through all fixtures and compare against each other
                foreach (Fixture fix in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    // Each fixture is checked against the load type stored under its own
                    // white-tune fixture type in the command's data, and the loop stops at the
                    // first failure.
                    returnVal = ValidateFixture(fix, data[fix.GetWhiteTuneFixtureType()].LoadType);

                    if (!returnVal)
                        break;
                }
            }
            else if (command is ChangeZoneTypeCommand && target is Fixture)
            {
                var changeZoneTypeCommand = command as ChangeZoneTypeCommand;
                // LoadType.None means the command sets no load type, so the fixture is not checked
                // and the rule passes.
                if (changeZoneTypeCommand.LoadTypeToSet != LoadType.None)
                {
                    returnVal = ValidateFixture(target as Fixture, changeZoneTypeCommand.LoadTypeToSet);
                }
            }

            return returnVal;
        }

        #endregion

        #region Private Method(s)

        /// <summary>
        /// Checks if the current and new fixture LoadTypes are asked to be from the same control type.
        /// BelridorWhiteTune and Rania are same as far as control types are concerned.
        /// They are also the only fixture load types that are given the same status in the WPOwner.
        /// So fixtures will be prohibited from switching between them if zones are present.
        /// </summary>
        /// <param name="currentLoadType"></param>
        /// <param name="newLoadType"></param>
        /// <returns></returns>
        private static bool VerifyLoadsWithSameControlTypeCannotBeZoned(LoadType currentLoadType, LoadType newLoadType)
        {
            // Returns true only for a switch between the two load types named below, in either
            // direction. For example, a zone whose load type IsRania, with a new type that
            // IsLumarisWhiteTune, gives true, and the change is refused. Any other pair gives
            // false.
            bool loadsWithSameControlTypeCannotBeZoned = false;
            if (currentLoadType.IsLumarisWhiteTune())
                loadsWithSameControlTypeCannotBeZoned = newLoadType.IsRania();
            else if (currentLoadType.IsRania())
                loadsWithSameControlTypeCannotBeZoned = newLoadType.IsLumarisWhiteTune();
            return loadsWithSameControlTypeCannotBeZoned;
        }
        #endregion
    }
}
