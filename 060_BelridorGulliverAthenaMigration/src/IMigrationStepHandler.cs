/*
 * IsApplicable answers whether a migration step applies to a given parameter. Execute runs the
 * step with the same exception handler, log callback and cancellation token that the helpers in
 * this namespace accept, so a step can pass them straight through.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;


namespace Belridor.Gulliver.AthenaMigration
{
    public interface IMigrationStepHandler
    {
        bool IsApplicable(MigrationStepParameter migrationStepParameter);

        void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken);
    }
}
