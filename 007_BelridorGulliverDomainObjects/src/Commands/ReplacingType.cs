/*
 * Internal enum that classifies what a replacement touches, with Unknown as the zero default.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal enum ReplacingType
    {
        Unknown,
        SwitchLegGroup,
        SwitchLeg,
        FixtureAssignment,
        Mixed,
        // members named by 007, written here; numbers not in the first commit
        Fixture
    };
}
