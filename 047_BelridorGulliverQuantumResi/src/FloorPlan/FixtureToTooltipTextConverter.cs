/*
 * Builds tooltip text for a fixture or fixture group that arrives as the first value of a
 * multi-binding. Convert picks the text builder by type. A fixture's text is its description, if
 * any, above one line of load type and voltage. A group whose fixtures all share load type and
 * voltage reuses the first fixture's text. Otherwise the group lists one line per fixture under
 * the first fixture's description.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class FixtureToTooltipTextConverter : IMultiValueConverter
    {
        /// <summary>
        /// Only values[0] is read; anything other than a Fixture or FixtureGroup, including null,
        /// yields an empty string.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var fixture = values[0] as Fixture;

            if (fixture != null)
            {
                return GenerateTooltipForFixture(fixture);
            }

            var fixtureGroup = values[0] as FixtureGroup;

            if (fixtureGroup != null)
            {
                return GenerateTooltipForFixtureGroup(fixtureGroup);
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A blank or whitespace-only description is left out, so the tooltip never starts with an
        /// empty line.
        /// </summary>
        private string GenerateTooltipForFixture(Fixture fixture)
        {
            if (string.IsNullOrWhiteSpace(fixture.FixtureDescription))
            {
                return GetFixtureLoadTypeAndVoltage(fixture);
            }
            else
            {
                return string.Format("{0}\n{1}", fixture.FixtureDescription, GetFixtureLoadTypeAndVoltage(fixture));
            }
        }

        private string GenerateTooltipForFixtureGroup(FixtureGroup fixtureGroup)
        {
            // The group needs at least one assigned fixture, since First throws on an empty
            // sequence.
            var firstFixture = fixtureGroup.GetAssignedFixtures().First();

            var allLoadTypesSame = fixtureGroup.GetAssignedFixtures().All(fix => fix.LoadType == firstFixture.LoadType);
            var allVoltagesSame = fixtureGroup.GetAssignedFixtures().All(fix => fix.Voltage == firstFixture.Voltage);

            // The description is not compared, so a uniform group shows only the first fixture's
            // description.
            if (allLoadTypesSame && allVoltagesSame)
            {
                return GenerateTooltipForFixture(firstFixture);
            }

            // Lines are joined with newlines and repeats are kept, so three identical-but-separate
            // entries still give three lines.
            var fixtureGroupContents = fixtureGroup.GetAssignedFixtures().Select(fix => GetFixtureLoadTypeAndVoltage(fix)).
                Aggregate((current, next) => string.Format("{0}\n{1}", current, next));

            if (string.IsNullOrWhiteSpace(firstFixture.FixtureDescription))
            {
                return fixtureGroupContents;
            }
            else
            {
                return string.Format("{0}\n{1}", firstFixture.FixtureDescription, fixtureGroupContents);
            }
        }

        private string GetFixtureLoadTypeAndVoltage(Fixture fixture)
        {
            // Load type uses its abbreviated text and voltage its default text, giving "loadtype
            // (voltage)".
            return string.Format("{0} ({1})", BelridorEnum.GetValueString(fixture.LoadType, TextFlavor.Abbreviation), BelridorEnum.GetValueString(fixture.Voltage));
        }
    }
}
