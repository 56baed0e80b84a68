/*
 * Removes fixtures and fixture groups from a project design, converts user-defined fixtures, and
 * logs each drop through the caller's logger. Deletion works bottom-up: the switch legs and smart
 * lamps that use a fixture are deleted first, through SwitchlegHelper and SmartLampHelper, and the
 * fixture itself is dropped only once nothing live refers to it. A grouped fixture is removed by
 * deleting its whole group in the same way. The token is checked before each unit of work, and
 * failures go to the exception handler or are rethrown when there is none.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.AthenaMigration
{
    internal static class FixtureHelper
    {
        #region Methods
        
        /// <summary>
        /// The optional platform type is not used here; it is passed to every helper called so it
        /// can appear in their log entries.
        /// </summary>
        internal static void Delete(Fixture fixture, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = ToolboxPlatformTypes.None)
        {            
            // A fixture in a group is never deleted alone: the whole group goes through the
            // FixtureGroup overload.
            if (fixture.AssociatedFixtureGroup != null)
            {
                Delete(fixture.AssociatedFixtureGroup, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
            }
            else if (fixture is ShadeFixture shadeFixture)
            {               
                // Shade fixtures are reached through their shade switch legs, and this branch does
                // not call DeleteFixtureIfUnused. ToList takes a snapshot, so deleting inside the
                // loop does not change the sequence being enumerated.
                foreach (var switchLeg in shadeFixture.GetAssociatedShadeSwitchlegs()            
                    .Where(s => !s.IsDeleted)
                    .Distinct()
                    .ToList())                    
                {
                    // Once cancelled, the remaining items are skipped rather than the loop being
                    // left.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        SwitchlegHelper.Delete(switchLeg, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
                    }
                }                
            }
            else
            {
                // Several assignments can share one parent switch leg, so Distinct makes sure each
                // switch leg is deleted once.
                foreach (var switchLeg in fixture.GetAllFixtureAssignments()
                    .Where(fa => !fa.IsDeleted)
                    .Select(fixtureAssignment => fixtureAssignment.BelridorParent)
                    .OfType<SwitchLeg>()                    
                    .Distinct()
                    .ToList())
                {
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        SwitchlegHelper.Delete(switchLeg, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
                    }
                }

                // Live smart lamps also keep the fixture in use, so they are removed before the
                // unused check below.
                foreach (var lamp in fixture.GetSmartLamps()                    
                    .Where(lamp => !lamp.IsDeleted)
                    .Distinct()
                    .ToList())
                {
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        SmartLampHelper.Delete(lamp, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
                    }
                }

                // Runs last, after the switch legs and lamps above are gone, so the unused test
                // can pass.
                DeleteFixtureIfUnused(fixture, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
            }
        }

        /// <summary>
        /// Drops the fixture only if it has no live fixture assignments and no live smart lamps. A
        /// null or already deleted fixture, or a cancelled token, is ignored.
        /// </summary>
        internal static void DeleteFixtureIfUnused(Fixture fixture, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes)
        {
            if (fixture != null && !cancellationToken.IsCancellationRequested && !fixture.IsDeleted)
            {
                try
                {                    
                    if (!fixture.GetAllFixtureAssignments().Any(fa => !fa.IsDeleted) &&
                         !fixture.GetSmartLamps().Any(lamp => !lamp.IsDeleted))
                    {
                        // Built before Delete runs and sent only after Delete returns, so a failed
                        // delete leaves no log entry.
                        var logItem = new AthenaMigrationLogItem(ObjectType.Fixture, fixture.Name, ActionType.Drop, reasonType, toolboxPlatformTypes);
                        fixture.Delete();
                        MessageLogger?.Invoke(logItem);
                    }
                }
                catch (Exception ex)
                {
                    // With a handler, the error is reported and the migration continues; without
                    // one, throw rethrows it with its original stack trace.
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
        /// Same pattern as DeleteFixtureIfUnused, but here unused means that no live switch leg
        /// groups are assigned. The group is dropped together with its assigned fixtures, and the
        /// entry uses the group's own ObjectType.
        /// </summary>
        internal static void DeleteFixtureGroupIfUnused(FixtureGroup fixtureGroup, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes)
        {
            if (fixtureGroup != null && !cancellationToken.IsCancellationRequested && !fixtureGroup.IsDeleted)
            {
                try
                {
                    if (!fixtureGroup.GetAssignedSwitchLegGroups().Any(sg => !sg.IsDeleted))
                    {
                        var logItem = new AthenaMigrationLogItem(fixtureGroup.ObjectType, fixtureGroup.Name, ActionType.Drop, reasonType, toolboxPlatformTypes);
                        fixtureGroup.DeleteFixtureGroupAndAssignedFixtures();
                        MessageLogger?.Invoke(logItem);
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
        /// Replaces a user-defined fixture with a new fixture of the given load type. Other
        /// fixtures, or a cancelled token, leave the project unchanged.
        /// </summary>
        internal static void ConvertFixture(Project project, Fixture fixture, LoadType loadType, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken, ActionReasonType actionReasonType )
        {            
            if (!cancellationToken.IsCancellationRequested && fixture.IsUserDefined)
            {
                var newFixture = project.AddNewFixture(ObjectType.Fixture, loadType);
                newFixture.FixtureWattage = fixture.FixtureWattage;
                newFixture.ManufacturerModel = fixture.ManufacturerModel.Trim();
                newFixture.ManufacturerName = fixture.ManufacturerName.Trim();
                newFixture.Notes = fixture.Notes;
                newFixture.FixtureDescription = fixture.FixtureDescription;
                newFixture.Voltage = fixture.Voltage;

                foreach (var switchLeg in fixture.GetAllFixtureAssignments()
                    .Where(fa => !fa.IsDeleted)
                    .Select(fixtureAssignment => fixtureAssignment.BelridorParent)
                    .OfType<SwitchLeg>()
                    .Distinct()
                    .ToList())
                {
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        try
                        {
                            // Moves all of the switch leg's assignments to the new fixture in one
                            // area update, passing an empty switch leg group list.
                            switchLeg.ParentArea.UpdateMultipleZoneFixtureAssignment(switchLeg.GetFixtureAssignments().ToList(), new List<SwitchLegGroup>(), newFixture);
                        }
                        catch
                        {
                            // If reassignment fails, the switch leg is deleted instead, with the
                            // default platform type.
                            SwitchlegHelper.Delete(switchLeg, ExceptionHandler, MessageLogger, cancellationToken, actionReasonType);
                        }
                    }
                }

                var oldFixtureName = fixture.Name;
                // Because the logger is null, neither the old fixture nor anything deleted under
                // it is logged here.
                Delete(fixture, ExceptionHandler, null, cancellationToken, actionReasonType);

                // If every reassignment failed, the new fixture has no assignments and is removed
                // without a log entry.
                if (!newFixture.GetAllFixtureAssignments().Any())
                {
                    newFixture.Delete();
                }
                else
                {
                    try
                    {
                        // The rename happens after the old fixture is deleted. A failed rename is
                        // ignored, and the check below logs the resulting name difference.
                        newFixture.Name = oldFixtureName;
                    }
                    catch
                    {
                    }

                    // For example, if the old name carries over, nothing is logged. If the rename
                    // was rejected, one change entry from the old name to the generated one is
                    // logged with the reason AnnotationNotSupported.
                    if (MessageLogger!= null && newFixture.Name != oldFixtureName)
                    {
                        MessageLogger.Invoke(new ChangeObjectMigrationLogItem(ObjectType.Fixture, oldFixtureName, ObjectType.Fixture, newFixture.Name, ActionReasonType.AnnotationNotSupported));
                    }
                }                
            }
        }

        /// <summary>
        /// Deletes each live switch leg group assigned to the group, then drops the group and its
        /// fixtures through DeleteFixtureGroupIfUnused.
        /// </summary>
        internal static void Delete(FixtureGroup fixtureGroup, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes = ToolboxPlatformTypes.None)
        {
            foreach (var switchLegGroup in fixtureGroup.GetAssignedSwitchLegGroups()
                .Where(fg => !fg.IsDeleted)
                .Distinct()
                .ToList())
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    SwitchlegHelper.Delete(switchLegGroup, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);
                }
            }

            DeleteFixtureGroupIfUnused(fixtureGroup, ExceptionHandler, MessageLogger, cancellationToken, reasonType, toolboxPlatformTypes);

        }

        /// <summary>
        /// Looks only at the first fixture assignment, so the switch leg must have one, or First
        /// throws InvalidOperationException. Returns true for a receptacle load whose associated
        /// receptacle devices include one for which ModelInfoMigrationHelper.IsNonAthenaPlatform is
        /// true.
        /// </summary>
        internal static bool IsNonAthenaReceptacle(SwitchLeg switchLeg)
        {
            var fixtureAssignment = switchLeg.ObservableFixtureAssignments.First();

            if (fixtureAssignment.AssignedFixture.LoadType.IsReceptacleLoad())
            {
                return fixtureAssignment.GetAssociatedReceptacleDevices()
                    .Any(device => ModelInfoMigrationHelper.IsNonAthenaPlatform(device.ModelInfo));
            }

            return false;
        }

        internal static bool IsNonAthenaFixture(Fixture fixture)
        {
            // Returns true when any single test matches. The || operator stops at the first match,
            // so the calculator lookups in IsViveFixture run only when the type and load type
            // tests all fail.
            return IsLimelightFixture(fixture) || IsLSIFixture(fixture) || IsKnetFixture(fixture) || IsViveFixture(fixture) || IsOblaniaLinearFixture(fixture) || IsOrlunaFloorWashFixture(fixture);
        }

        internal static bool IsLimelightFixture(Fixture fixture)
        {
            return fixture is LimelightFixture;
        }

        internal static bool IsKnetFixture(Fixture fixture)
        {
            return fixture.LoadType.IsLegacyKNET();
        }

        internal static bool IsOblaniaLinearFixture(this Fixture fixture)
        {
            return fixture.LoadType.IsOblaniaLinear();
        }

        /// <summary>
        /// Sets a fixture property through the setter; a value the business rules refuse (a lamp quantity of zero for
        /// the types counted by wattage) leaves the property as it was and returns false.
        /// </summary>
        internal static bool TrySetProperty<TValue>(this Fixture fixture, Action<Fixture, TValue> setter, TValue value)
        {
            try
            {
                setter(fixture, value);
                return true;
            }
            catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException)
            {
                return false;
            }
        }

        internal static bool IsOrlunaFloorWashFixture(Fixture fixture)
        {
            return fixture.LoadType.IsOrlunaFloorWashFixture();
        }

        internal static bool IsLSIFixture(Fixture fixture)
        {
            return fixture is LSIFixture;
        }

        /// <summary>
        /// Requires a controller model with calculator info whose FixtureControllerType has the EC
        /// flag set. The mask test also passes when other flags are set alongside EC, and the null
        /// checks come first so the final lookup is never dereferenced on null.
        /// </summary>
        internal static bool IsViveFixture(Fixture fixture)
        {
            return fixture.FixtureControllerModelInfo != null &&
                FixtureControllerCalculator.GetCalculator().GetFixtureControllerInfo(fixture.FixtureControllerModelInfo) != null &&
                (FixtureControllerCalculator.GetCalculator().GetFixtureControllerInfo(fixture.FixtureControllerModelInfo).FixtureControllerType & FixtureControllerType.Vive) == FixtureControllerType.Vive;
        }        

        #endregion Methods
    }
}
