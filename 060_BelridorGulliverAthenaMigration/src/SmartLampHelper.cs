/*
 * Deletes a smart lamp, logs it as dropped, and then removes its fixture when nothing still uses
 * it.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.AthenaMigration
{
    internal static class SmartLampHelper
    {
        internal static void Delete(SmartLampBase lamp, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = 0)
        {
            if (cancellationToken.IsCancellationRequested == false && lamp.IsDeleted == false)
            {
                try
                {
                    // The fixture is read before the lamp is deleted, since the lamp's assignment
                    // is what links them. It is later dropped with reason AssignedLoadsGotDeleted
                    // rather than with the lamp's own reason.
                    var fixture = lamp.AssignedFixture;
                    AthenaMigrationLogItem migrationLog = new AthenaMigrationLogItem(lamp.ObjectType, lamp.GetDisplayPathWithoutRootArea(),
                        ActionType.Drop, reasonType, toolboxPlatformTypes, true);
                    // The fixture check runs inside the same try, so a failure there reaches the
                    // handler after the lamp has already been deleted and logged.
                    lamp.Delete();
                    if (MessageLogger != null)
                    {
                        MessageLogger(migrationLog);
                    }
                    
                    // Delete the fixture if it is unused
                    FixtureHelper.DeleteFixtureIfUnused(fixture, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.AssignedLoadsGotDeleted, toolboxPlatformTypes);
                }
                catch (Exception ex)
                {
                    if (ExceptionHandler != null)
                    {
                        ExceptionHandler(ex);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }
    }
}
