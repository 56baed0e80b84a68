/*
 * Raises a warning, after changes are applied, when a user-defined fixture is assigned more times
 * within one processor system than the configured maximum. ValidateRule groups the fixture's
 * assignments by processor system and collects the name of every group over the limit. It reports
 * all of them in one ValidationError, and a null result means there is nothing to report.
 */
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxFixtureAssignmentsForSingleFixtureInSubsystem : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// Severity is fixed at Warning, so a breach is flagged rather than blocked.
        /// </summary>
        private MaxFixtureAssignmentsForSingleFixtureInSubsystem(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, auditOnly, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {
        }

        public static MaxFixtureAssignmentsForSingleFixtureInSubsystem Create(Type domainObjectType, bool auditOnly, I18NStringKey errorMessageStringKey)
        {
            return new MaxFixtureAssignmentsForSingleFixtureInSubsystem(domainObjectType, auditOnly, errorMessageStringKey);
        }

        /// <summary>
        /// EcoSystem LED has a rule that there should not be more than specified number of fixture assignments for single fixture (in one subsystem)   
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // Only Quantum and MyRoom products are checked; all others return null.
            if (TorlanorConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {

                // The rule assumes the target is a Fixture; any other type throws
                // InvalidCastException here.
                Fixture specificFixture = (Fixture)target;

                if (!specificFixture.IsUserDefined)
                {
                    return null;
                }

                // Assignments with no processor system belong to no subsystem and are left out of
                // every count.
                var fixtureAssignmentsGroupedBySubsystem = specificFixture
                                                            .GetAllFixtureAssignments()
                                                            .Where(fa => fa.GetProcessorSystem() != null)
                                                            .GroupBy(fa => fa.GetProcessorSystem());

                StringBuilder stringBuilder = new StringBuilder();

                foreach (var faGroup in fixtureAssignmentsGroupedBySubsystem)
                {
                    // The comparison is strictly greater: with a maximum of 10, a subsystem with
                    // 10 assignments passes and one with 11 is listed.
                    if (faGroup.Count() > ScaleEntriesConfiguration.Instance.MaxFixtureAssignment)
                    {
                        // A separator goes in only once a name is already present, giving "A, B".
                        if (!string.IsNullOrEmpty(stringBuilder.ToString()))
                        {
                            stringBuilder.Append(", ");
                        }
                        stringBuilder.Append(faGroup.Key.Name);
                    }
                }

                if (!string.IsNullOrEmpty(stringBuilder.ToString()))
                {
                    // The message receives the fixture's name with description, the limit and the
                    // list of subsystem names. The errorMessage and severity come from the base
                    // class.
                    return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MaxFixtureAssignmentExceededInfo, specificFixture.NameWithDescription, ScaleEntriesConfiguration.Instance.MaxFixtureAssignment, stringBuilder.ToString()), errorMessage, severity);
                }
            }

            return null;
        }
    }
}
