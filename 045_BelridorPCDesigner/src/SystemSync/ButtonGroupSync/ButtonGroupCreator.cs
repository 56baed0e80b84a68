/*
 * Attaches a staged button group to the button group already present under its parent control
 * station device, then copies the staged properties onto it. Create fetches the parent through the
 * loader and finds the child group by ButtonGroupNumber, falling back to ButtonGroupInfoId. It
 * then stamps that group with the staged ids and only then runs the property setter. A failure in
 * the lookup step or in the property step is recorded as a non-recoverable error rather than
 * thrown.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belridor.PCDesigner.SystemSync.ButtonGroupSync
{
    [BelridorLogging]
    internal static class ButtonGroupCreator
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Creates ButtonGroup based on <see cref="StagedButtonGroup"/>
        /// </summary>
        /// <param name="stagedButtonGroup">Staged object to be used for very first time creation </param>
        /// <param name="diagnosticCollector">Diagnostic collector to collect errors </param>
        /// <param name="domainObjectLoader">Loader to get parentCSD</param>
        internal static void Create(StagedButtonGroup stagedButtonGroup, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            ButtonGroup buttonGroup = CreateDomainObject(stagedButtonGroup, domainObjectLoader, diagnosticCollector);
            // A null result means the lookup or id update failed and an error is already recorded, so no
            // properties are applied.
            if (buttonGroup != null)
            {
                UpdateProperties(stagedButtonGroup, diagnosticCollector, buttonGroup);
            }
        }

        private static ButtonGroup CreateDomainObject(StagedButtonGroup stagedButtonGroup, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            ButtonGroup domainObject = null;
            try
            {
                // A fetched object that is not a ControlStationDevice fails this cast. Like the
                // missing-parent and missing-group cases below, it ends up in the catch as a
                // DomainObjectCreationError.
                ControlStationDevice parentCSD = (ControlStationDevice)domainObjectLoader.Fetch(stagedButtonGroup.ParentId, (ObjectType)stagedButtonGroup.ParentType);

                //Parent is missing. Add error diagnose and return
                if (parentCSD == null)
                {
                    throw new BelridorException($"Parent device {stagedButtonGroup.ParentId} is missing for buttongroup");
                }

                domainObject = GetButtonGroup(stagedButtonGroup, parentCSD);

                if (domainObject == null)
                {
                    throw new BelridorException($"ButtonGroup is missing with ButtonGroupNumber {stagedButtonGroup.ButtonGroupNumber} and ButtonGroupInfoId {stagedButtonGroup.ButtonGroupInfoId}");
                }

                // Runs only once a matching group is found, giving that existing group the staged
                // ObjectId and ExtendedObjectId.
                domainObject.UpdateDomainObject(stagedButtonGroup.ObjectId, stagedButtonGroup.ExtendedObjectId);
            }
            catch (System.Exception ex)
            {
                diagnosticCollector.AddNonRecoverableError(
                    new DomainObjectCreationError(stagedButtonGroup, ObjectType.ButtonGroup, ex.Message));
                domainObject = null;
            }
            // If any step threw, null is returned, so Create sets no properties after the
            // creation error is recorded.
            return domainObject;
        }

        /// <summary>
        /// From CSD.ChildButtonGroups, retrieve the button group of same ButtonGroupNumber or ButtonGroupInfoId as per stagedButton Group Number.
        /// </summary>
        private static ButtonGroup GetButtonGroup(StagedButtonGroup stagedButtonGroup, ControlStationDevice parentCsd)
        {
            // ButtonGroupNumber is tried first; the ButtonGroupInfoId match is only a fallback,
            // and a warning is logged whenever the number finds nothing.
            ButtonGroup buttonGroup = (ButtonGroup)parentCsd.ChildButtonGroups.FirstOrDefault(bg => bg.ButtonGroupNumber == stagedButtonGroup.ButtonGroupNumber);

            if (buttonGroup == null)
            {
                Log.LogWarning("ButtonGroup object is missing for id {ObjectId} and ButtonGroupNumber {ButtonGroupNumber}", stagedButtonGroup.ObjectId,
                                        stagedButtonGroup.ButtonGroupNumber);
                buttonGroup = (ButtonGroup)parentCsd.ChildButtonGroups.FirstOrDefault(bg => bg.ButtonGroupInfoId == stagedButtonGroup.ButtonGroupInfoId);
            }

            return buttonGroup;
        }

        private static void UpdateProperties(StagedButtonGroup stagedButtonGroup, IDiagnosticCollector diagnosticCollector,
            ButtonGroup buttonGroup)
        {
            try
            {
                ButtonGroupPropertySetter.SetAll(buttonGroup, stagedButtonGroup, diagnosticCollector);
            }
            catch (System.Exception ex)
            {
                // Exceptions that the setter does not handle itself end up here as an update
                // error; the PreValidationException cases are handled inside the setter.
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedButtonGroup, ObjectType.ButtonGroup, ex.Message));
            }
        }
    }
}
