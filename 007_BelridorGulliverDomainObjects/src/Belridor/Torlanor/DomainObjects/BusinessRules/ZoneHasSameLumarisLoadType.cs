/*
 * Keeps tunable-white (Lumaris WhiteTune) load types consistent between smart lamps, the fixtures
 * they are assigned to and the chroma zones they join. There are two ways in: the command overload
 * of ValidateRule handles fixture assignment, item assignment and moves of zonables into a zone,
 * and the property overload handles a change to a fixture's LoadType. Every check reduces to one
 * rule: if either side is WhiteTune, both sides must have exactly the same load type. All helpers
 * are static and read only the objects they are given. The only per-instance state is the error
 * code set in the constructors.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    // NOTE: If you make any changes to a Pre- or PostValidation rule, you may need to
    // change the GenerateHashAndSaveValidationRuleFile() method in the
    // CSharpERAX2Generator class or the C# ValidationRuleGenerator.exe.

    /// <summary>
    /// Ensures that Zone has same load type as Lumaris WhiteTune.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ZoneHasSameLumarisLoadType : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The constructors are private, so instances come only from the Create factories. Both
        /// constructors tag failures with the same error code, whichever ValidateRule overload the
        /// framework later calls.
        /// </summary>
        private ZoneHasSameLumarisLoadType(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LumarisZoneLoadTypeError;
        }

        /// <summary>
        /// The base call takes commandType first, which is the reverse of this constructor's
        /// parameter order.
        /// </summary>
        private ZoneHasSameLumarisLoadType(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LumarisZoneLoadTypeError;
        }

        /// <summary>
        /// Creates the specified domain object type.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>New instance of ZoneHasSameLumarisLoadType.</returns>
        public static ZoneHasSameLumarisLoadType Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ZoneHasSameLumarisLoadType(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Creates the specified domain object type.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="commandType">Command Type.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>New instance of ZoneHasSameLumarisLoadType.</returns>
        public static ZoneHasSameLumarisLoadType Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ZoneHasSameLumarisLoadType(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Performs the rule validation.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="target">The target.</param>
        /// <returns>True if the rule passed.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // A fixture assignment is checked only when the target is a smart lamp, the fixture is
            // non-null and the lamp's zone holds more than one zonable. So a lamp alone in its
            // zone, or an assignment with a null fixture, passes. The && chain stops at the first
            // false test, so GetAssociatedZone is reached only after the type tests match.
            if (command is AssignFixtureCommand assignFixtureCommand && target is SmartLampBase smartLamp && assignFixtureCommand.Fixture != null && smartLamp.GetAssociatedZone().GetAssignedZonables().Count > 1)
            {
                return ValidateAssignFixtureCommand(assignFixtureCommand, smartLamp);
            }
            if (command is AssignItemCommand assignItemCommand)
            {
                return ValidateAssignItemCommand(assignItemCommand, target);
            }
            if (command is MoveZonablesToZoneCommand moveZonablesToZoneCommand)
            {
                return ValidateMoveZonablesToZoneCommand(moveZonablesToZoneCommand);
            }

            // Commands of any other type pass without a check.
            return true;
        }


        /// <summary>
        /// Only a change to LoadType on a Fixture is checked, and propertyValue is treated as that
        /// fixture's new LoadType. Any other target or property passes.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            return target is not Fixture fixture ||
                PropertyName != "LoadType" ||
                CheckIfCanChangeLoadTypeForFixture(fixture, propertyValue);
        }


        private static bool ValidateAssignFixtureCommand(AssignFixtureCommand assignFixtureCommand, SmartLampBase smartLamp)
        {
            LoadType smartlampLoadType = smartLamp.SmartLampInfo.SupportedLoadType;
            LoadType fixtureLoadType = assignFixtureCommand.Fixture.LoadType;

            // Equality is required only when at least one side is WhiteTune. For example, a
            // WhiteTune lamp on a fixture of another type fails, but two different non-WhiteTune
            // types pass.
            if (smartlampLoadType.IsLumarisWhiteTune() || fixtureLoadType.IsLumarisWhiteTune())
            {
                if (smartlampLoadType != fixtureLoadType)
                {
                    return false;
                }
            }

            return true;
        }


        private static bool ValidateAssignItemCommand(AssignItemCommand assignItemCommand, object target)
        {
            // The check applies only when the target is a WhiteTune chroma zone and the child
            // being assigned is an Emitter. Every other zone or child passes.
            if (target is ChromaZone chromaZone &&
                assignItemCommand.Child is IZonable zonable &&
                chromaZone.LoadType.IsLumarisWhiteTune() &&
                zonable is Emitter emitter)
            {
                return ValidateLumarisCompatibility(chromaZone, emitter);
            }

            return true;
        }


        private static bool ValidateMoveZonablesToZoneCommand(MoveZonablesToZoneCommand moveZonablesToZoneCommand)
        {
            if (moveZonablesToZoneCommand.Zone is ChromaZone chromaZone)
            {
                // Only Emitter items in the moved list are checked, and other zonables are
                // ignored. The first incompatible emitter ends the loop with false. When the zone
                // is not WhiteTune, every emitter passes.
                foreach (Emitter emitter in moveZonablesToZoneCommand.ListOfZonables.OfType<Emitter>())
                {
                    if (chromaZone.LoadType.IsLumarisWhiteTune() && !ValidateLumarisCompatibility(chromaZone, emitter))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        private static bool CheckIfCanChangeLoadTypeForFixture(Fixture fixture, object propertyValue)
        {
            IEnumerable<SmartLampBase> allAssociatedSmartlamps = fixture.GetSmartLamps();

            foreach (SmartLampBase smartLamp in allAssociatedSmartlamps)
            {
                // A lamp is checked only when its zone has several zonables and at least one of
                // them is not attached solely to this fixture. For example, if lamps A and B in a
                // zone both sit only on fixture F, changing F is not checked for that zone. If B
                // sits on fixture G, the rule below runs.
                if (smartLamp.GetAssociatedZone().GetAssignedZonables().Count > 1 &&

                !smartLamp.GetAssociatedZone().GetAssignedZonables().All(emitter =>
                        emitter.GetAssociatedFixtures().Count() == 1 && emitter.GetAssociatedFixtures().First() == fixture))
                {

                    LoadType smartlampLoadType = smartLamp.SmartLampInfo.SupportedLoadType;
                    // The proposed value is compared, not the fixture's current LoadType.
                    LoadType fixtureLoadType = (LoadType)propertyValue;

                    if (smartlampLoadType.IsLumarisWhiteTune() || fixtureLoadType.IsLumarisWhiteTune())
                    {
                        if (smartlampLoadType != fixtureLoadType)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        private static bool ValidateLumarisCompatibility(ChromaZone chromaZone, Emitter emitter)
        {
            LoadType chromaZoneLoadType = chromaZone.GetAssociatedSmartLampInfo().SupportedLoadType;
            // If the emitter's parent is not a SmartLampBase, or it has no SmartLampInfo, the
            // result is null. Null never equals the zone's load type, so such an emitter fails.
            LoadType? emitterLoadType = (emitter.BelridorParent as SmartLampBase)?.SmartLampInfo?.SupportedLoadType;

            // The comparison uses the zone's associated smart lamp info, not the zone LoadType
            // that the callers tested for WhiteTune.
            if (chromaZoneLoadType != emitterLoadType)
            {
                return false;
            }

            return true; // Compatible, pass validation
        }
    }
}
