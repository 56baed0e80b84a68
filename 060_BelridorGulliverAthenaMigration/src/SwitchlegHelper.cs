/*
 * Deletes switch legs and switch leg groups, logging each leg dropped and cleaning up fixtures and
 * fixture groups left without loads. A leg that belongs to a group is never deleted alone: the
 * whole group goes with its legs, and every leg gets a log entry collected before deletion.
 * Fixtures and fixture groups are captured before deletion, then passed to FixtureHelper with
 * reason AssignedLoadsGotDeleted. Each level checks cancellation and catches its own exceptions,
 * so with a handler a failure is reported at the innermost level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.AthenaMigration
{
    internal static class SwitchlegHelper
    {
        /// <summary>
        /// Dispatches on the runtime type; any other ProjectDomainObjectBase is ignored without
        /// logging.
        /// </summary>
        internal static void Delete(ProjectDomainObjectBase device, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = 0)
        {
            if (cancellationToken.IsCancellationRequested == false)
            {
                try
                {
                    if (device is SwitchLeg || device is ShadeSwitchLeg)
                    {
                        DeleteSwitchLeg((SwitchLeg)device, ExceptionHandler, MessageLogger, cancellationToken, toolboxPlatformTypes, reasonType);
                    }
                    else if (device is SwitchLegGroup)
                    {
                        DeleteSwitchLegGroup((SwitchLegGroup)device, ExceptionHandler, MessageLogger, cancellationToken, toolboxPlatformTypes, reasonType);
                    }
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

        /// <summary>
        /// Group path: the associated fixture group is read first, then the group and its legs are
        /// deleted in one call.
        /// </summary>
        private static void DeleteSwitchLegGroup(SwitchLegGroup switchLegGroup, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken, ToolboxPlatformTypes toolboxPlatformTypes, ActionReasonType reasonType)
        {
            if (cancellationToken.IsCancellationRequested == false && switchLegGroup.IsDeleted == false)
            {
                try
                {
                    FixtureGroup fg = switchLegGroup.AssociatedFixtureGroup;
                    // The log items read the legs' display paths, so they are collected while the
                    // group and its legs still exist, and sent only after the delete call
                    // succeeds.
                    var switchLegGrpLogs = GetSwitchlegGroupLogItems(switchLegGroup, toolboxPlatformTypes, reasonType);
                    
                    switchLegGroup.DeleteSwitchLegGroupAndAssociatedSwitchLegs();
                    if (MessageLogger != null)
                    {
                        switchLegGrpLogs.ForEach(migrationLog => MessageLogger(migrationLog));
                    }

                    // A group with no fixture group skips fixture cleanup.
                    if (fg != null)
                    {
                        FixtureHelper.DeleteFixtureGroupIfUnused(fg, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.AssignedLoadsGotDeleted, toolboxPlatformTypes);
                    }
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

        private static void DeleteSwitchLeg(SwitchLeg switchLeg, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken, ToolboxPlatformTypes toolboxPlatformTypes, ActionReasonType reasonType)
        {
            if (cancellationToken.IsCancellationRequested == false && switchLeg.IsDeleted == false)
            {
                try
                {
                    // Only the first associated group is considered; deleting it removes this leg
                    // as well, so the single-leg path below is not taken.
                    SwitchLegGroup switchLegGroup = switchLeg.GetAssociatedSwitchLegGroups().FirstOrDefault();
                    if (switchLegGroup != null)
                    {
                        DeleteSwitchLegGroup(switchLegGroup, ExceptionHandler, MessageLogger, cancellationToken, toolboxPlatformTypes, reasonType);
                    }
                    else
                    {
                        // Distinct collapses a fixture reached more than once through the leg, so
                        // each is checked only once.
                        var fixtures = switchLeg.GetAssociatedFixtures().Distinct().ToList();
                        var zone = switchLeg.AssociatedZone;
                        if (zone != null)
                        {
                            var unused = zone.GetRemotelyAssignedZoneControlUIs().ToList();
                        }

                        AthenaMigrationLogItem migrationLog = new AthenaMigrationLogItem(switchLeg.ObjectType, switchLeg.GetDisplayPathWithoutRootArea()
                                , ActionType.Drop, reasonType, toolboxPlatformTypes, true);

                        switchLeg.Delete();

                        if (MessageLogger != null)
                        {
                            MessageLogger(migrationLog);
                        }

                        // Fixtures already deleted by earlier steps are filtered out; the rest are
                        // dropped only if FixtureHelper finds them unused.
                        fixtures.Where(fixture => fixture.IsDeleted == false).ToList()
                            .ForEach(fixture => FixtureHelper.DeleteFixtureIfUnused(fixture, ExceptionHandler, MessageLogger, cancellationToken, ActionReasonType.AssignedLoadsGotDeleted, toolboxPlatformTypes));
                    }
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

        /// <summary>
        /// Builds one Drop entry per associated leg, always typed ObjectType.SwitchLeg, with the
        /// same reason and platform flags; a group with no legs yields an empty list.
        /// </summary>
        private static List<IAthenaMigrationLogItem> GetSwitchlegGroupLogItems(SwitchLegGroup switchLegGroup, ToolboxPlatformTypes toolboxPlatformTypes, ActionReasonType reasonType)
        {
            List<IAthenaMigrationLogItem> logItems = new List<IAthenaMigrationLogItem>();
            switchLegGroup.GetAssociatedSwitchLegs().ForEach(swl =>
            {
                logItems.Add(new AthenaMigrationLogItem(ObjectType.SwitchLeg, swl.GetDisplayPathWithoutRootArea(), ActionType.Drop, reasonType, toolboxPlatformTypes, true));
            });

            return logItems;
        }
    }
}
