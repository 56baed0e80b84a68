/*
 * Stops a user-defined Eco fixture from getting a different ballast interface while it is under
 * control. The property rule first decides whether the change alters the interface, either
 * directly or by recomputing which ballast the new settings would select. It then fails if the
 * fixture has a controller model or any assignment sits under a zonable with an assigned
 * controller. The command rule repeats that recomputation for every fixture of a group when
 * white-tuning data is updated.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    ///   Check any ECO interface association exists in a User Defined Fixture with LoadTypeProperties as Eco while Load Type is modified
    /// </summary>
    class CannotModifyFixtureInterfaceOnEcoLoop : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Property-rule constructor; it records the CannotChangeFixtureLoadTypeOnEcoLoopError
        /// code.
        /// </summary>
        private CannotModifyFixtureInterfaceOnEcoLoop(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotChangeFixtureLoadTypeOnEcoLoopError;
        }

        /// <summary>
        /// Command-rule constructor; the base call takes the command type before the domain object
        /// type.
        /// </summary>
        private CannotModifyFixtureInterfaceOnEcoLoop(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey) { }


        public static CannotModifyFixtureInterfaceOnEcoLoop Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotModifyFixtureInterfaceOnEcoLoop(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static CannotModifyFixtureInterfaceOnEcoLoop Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotModifyFixtureInterfaceOnEcoLoop(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool  ValidateRule(IDomainObject target, object propertyValue)
        {
            Fixture fixture = target as Fixture;

            // All three conditions must hold before any controller check. Other fixtures, and
            // changes that keep the interface, pass.
            if (fixture != null && fixture.IsUserDefined
                                && fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.Eco
                                && IsBallastInterfaceChanging(fixture, propertyValue))
            {
                // A fixture with its own controller model is treated as controlled and fails
                // outright.
                if (fixture.FixtureControllerModelInfo != null)
                {
                    return false;
                }

                // Otherwise the fixture is controlled if any assignment's parent is a zonable with
                // a controller assigned. The first one found fails the rule.
                var fixtureAssignments = fixture.GetAllFixtureAssignments();
                foreach (var fixtureAssignment in fixtureAssignments)
                {
                    var zonableParent = fixtureAssignment.BelridorParent as IZonable;
                    if (zonableParent != null && zonableParent.ZonableControllerAssignedTo != null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool response = true;
            // Only a white-tuning update on a fixture group is checked; every other combination
            // returns true.
            if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                var updatedWhiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                foreach (var fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    bool isInterfaceChanging = false;

                    // New load type, wattage and quantity come from the command's data, keyed by
                    // the fixture's white-tune type. Dimming range, lamp type and current ballast
                    // still come from the fixture.
                    var whiteTuneFixtureData = updatedWhiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()];
                    LoadType loadType = whiteTuneFixtureData.LoadType;
                    uint lampWattage = whiteTuneFixtureData.LampWattage;
                    uint lampQuantity = whiteTuneFixtureData.LampQuantity;
                    DimmingRangeType dimmingType = fixture.DimmingRange;
                    LampType lampType = fixture.FixtureLampType;
                    ModelInfo ballastInfo = fixture.BallastInfo;

                    var ballastList = BallastCalculator.GetFilteredBallastList(loadType, (int)lampWattage, (int)lampQuantity, dimmingType, lampType, Project.Fetch().ShowObsoleteBallast);
                    // No ballast fits the new values, yet the fixture has an interface, so the
                    // interface would have to change.
                    if(ballastList.Count == 0 && fixture.BallastInterface != null)
                    {
                        isInterfaceChanging = true;
                    }
                    else if (ballastList.Count > 0)
                    {
                        //Select the ballast which is currectly associated or select the first item from the new ballast list
                        ModelInterfaceInfoPair ballast = ballastList.FirstOrDefault(b => b.ModelInfo.Equals(ballastInfo));
                        // Keeping the current ballast when it is still listed means the interface
                        // is judged against that ballast rather than the list's first entry.
                        if (ballast == null)
                        {
                            ballast = ballastList[0];
                        }

                        isInterfaceChanging = IsBallastInterfaceNotSupportedWithBallast(ballast, fixture.BallastInterface);
                    }

                    // A changing interface fails the group update only if some assignment of this
                    // fixture sits under a zonable with an assigned controller.
                    if (isInterfaceChanging)
                    {
                        foreach (var fixtureAssignment in fixture.GetAllFixtureAssignments())
                        {
                            var zonableParent = fixtureAssignment.BelridorParent as IZonable;
                            if (zonableParent != null && zonableParent.ZonableControllerAssignedTo != null)
                            {
                                response = false;
                                break;
                            }
                        }
                    }

                    // The inner break only leaves the assignment loop; this one stops checking the
                    // remaining fixtures once one has failed.
                    if (!response)
                    {
                        break;
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Method to check whether the ballast with which the fixture is associated will support the current ballast interface
        /// </summary>
        private bool IsBallastInterfaceChanging(Fixture fixture, object propertyValue)
        {
            bool isInterfaceChanging = false;

            // A direct edit of BallastInterface counts as a change whatever the new value. Any
            // other property goes through the ballast recomputation.
            if (PropertyName.Equals("BallastInterface"))
            {
                isInterfaceChanging = true;
            }
            else
            {
                isInterfaceChanging = IsBallastInterfaceChangeRequired(fixture, propertyValue);
            }

            return isInterfaceChanging;
        }

        /// <summary>
        /// Method to check whether the ballast with which the fixture is associated will support the current ballast interface
        /// </summary>
        private bool IsBallastInterfaceChangeRequired(Fixture fixture, object propertyValue)
        {
            bool isInterfaceChanging = false;

            // Starts from the fixture's current settings and replaces only the one named by
            // PropertyName with the proposed value. The ballast list then reflects the fixture as
            // it would be after the change.
            LoadType loadType = fixture.LoadType;
            uint lampWattage = fixture.LampWattage;
            uint lampQuantity = fixture.LampQuantity;
            DimmingRangeType dimmingType = fixture.DimmingRange;
            LampType lampType = fixture.FixtureLampType;
            ModelInfo ballastInfo = fixture.BallastInfo;

            switch (PropertyName)
            {
                case "LoadType": loadType = (LoadType)propertyValue;
                    break;
                // Wattage and quantity are parsed from the value's text, so a boxed number or a
                // numeric string both work. Example: a propertyValue of 32 sets lampWattage to 32.
                case "LampWattage": lampWattage = uint.Parse(propertyValue.ToString());
                    break;
                case "LampQuantity": lampQuantity = uint.Parse(propertyValue.ToString());
                    break;
                case "DimmingRange": dimmingType = (DimmingRangeType)propertyValue;
                    break;
                case "FixtureLampType": lampType = (LampType)propertyValue;
                    break;
                case "BallastInfo": ballastInfo = propertyValue as ModelInfo;
                    break;
            }

            // For a property name not in the switch, every setting keeps its current value, so
            // this is the list for the unchanged fixture.
            var ballastList = BallastCalculator.GetFilteredBallastList(loadType, (int)lampWattage, (int)lampQuantity, dimmingType, lampType, Project.Fetch().ShowObsoleteBallast);
            if (ballastList.Count == 0 && fixture.BallastInterface != null)
            {
                // An empty list while the fixture has an interface means the interface cannot be
                // kept.
                isInterfaceChanging = true;
            }
            else if(ballastList.Count > 0)
            {
                //Select the ballast which is currectly associated or select the first item from the new ballast list
                ModelInterfaceInfoPair ballast = ballastList.FirstOrDefault(b => b.ModelInfo.Equals(ballastInfo));
                if (ballast == null)
                {
                    // Falls back to the first listed ballast when the fixture's current one is not
                    // among the candidates.
                    ballast = ballastList[0];
                }

                isInterfaceChanging = IsBallastInterfaceNotSupportedWithBallast(ballast, fixture.BallastInterface);
            }

            return isInterfaceChanging;
        }

        private static bool IsBallastInterfaceNotSupportedWithBallast(ModelInterfaceInfoPair newBallast, ModelInfo existingBallastInterface)
        {
            bool isInterfaceChanging = false;

            //The fixture has a ballast interface
            if (existingBallastInterface != null)
            {
                // With an existing interface, a change is needed when the chosen ballast's
                // supported-interface list has no entry equal to it. Example: fixture interface X,
                // ballast lists Y and Z gives true; a ballast that also lists X gives false.
                isInterfaceChanging = newBallast.ModelInfo.BallastInfo.BallastInterfaceInfoList.FirstOrDefault(b => b.InterfaceModelInfo.Equals(existingBallastInterface)) == null;
                
            }
            //Fixture doesnt have any ballast interface
            else
            {
                // Without an interface, a change is needed if the selected ballast-interface pair
                // carries an interface model, since the fixture would gain one.
                isInterfaceChanging = newBallast.InterfaceModelInfo != null;
            }

            return isInterfaceChanging;
        }
    }
}
