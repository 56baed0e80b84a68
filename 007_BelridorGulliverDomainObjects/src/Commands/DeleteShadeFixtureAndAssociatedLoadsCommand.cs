/*
 * Deletes a shade fixture with its loads. It reuses everything from
 * DeleteFixtureAndAssociatedLoadsCommand except the execute step, which calls the shade fixture's
 * own internal delete.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class DeleteShadeFixtureAndAssociatedLoadsCommand : DeleteFixtureAndAssociatedLoadsCommand
    {
        internal DeleteShadeFixtureAndAssociatedLoadsCommand(ShadeFixture shadeFixture) : base(shadeFixture) { }

        protected override void ExecuteDo()
        {
            ((ShadeFixture)Target).DeleteShadeFixtureAndAssociatedLoadsInternal();
        }
    }
}
