/*
 * Binds a staged engraving position to an existing engraving position on its parent keypad button.
 * The staged ids are applied to it and then its properties are set. Create calls
 * CreateDomainObject and, only if that returns an object, UpdateProperties. Each step converts its
 * exceptions into non-recoverable entries in the IDiagnosticCollector, so Create does not throw
 * for these failures.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.EngravingPositionSync
{
    internal static class EngravingPositionCreator
    {
        internal static void Create(StagedEngravingPosition stagedEngravingPosition, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            var engravingPosition = CreateDomainObject(stagedEngravingPosition, domainObjectLoader, diagnosticCollector);
            if (engravingPosition != null)
            {
                UpdateProperties(stagedEngravingPosition, diagnosticCollector, engravingPosition);
            }
        }
        /// <summary>
        /// This is internal, so it can be called without the property step. The caller gets null
        /// when the parent or a matching position is missing, and the error is already recorded.
        /// </summary>
        internal static EngravingPosition CreateDomainObject(StagedEngravingPosition stagedEngravingPosition, IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            EngravingPosition engravingPosition = null;
            try
            {
                // The parent type comes from the staged record. A parent that is not a
                // KeypadButton fails this cast inside the try and becomes a creation error.
                var parentObject = (KeypadButton)domainObjectLoader.Fetch(stagedEngravingPosition.ParentId, (ObjectType)stagedEngravingPosition.ParentType);

                if (parentObject == null)
                {
                    throw new BelridorException($"Parent button {stagedEngravingPosition.ParentId} is missing for Engraving Position");
                }

                // The position is matched by its PositionInfo id against the staged
                // EngravingPositionInfoId. If no position on the button has that id, the result is
                // null.
                engravingPosition = parentObject.GetEngravingPositions().FirstOrDefault(x => x.PositionInfo.Id == stagedEngravingPosition.EngravingPositionInfoId);

                if (engravingPosition == null)
                {
                    throw new BelridorException($"Engraving position is missing for keypad button {stagedEngravingPosition.ParentId}");
                }

                // Nothing new is constructed. The existing position takes the staged ObjectId and
                // ExtendedObjectId.
                engravingPosition.UpdateDomainObject(stagedEngravingPosition.ObjectId, stagedEngravingPosition.ExtendedObjectId);
            }
            catch (System.Exception ex)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedEngravingPosition, ObjectType.EngravingPosition, ex.Message));
                engravingPosition = null;
            }

            // Any failure above, including in UpdateDomainObject, returns null, so Create does not
            // go on to set properties.
            return engravingPosition;
        }
        private static void UpdateProperties(StagedEngravingPosition stagedEngravingPosition, IDiagnosticCollector diagnosticCollector, EngravingPosition engravingPosition)
        {
            try
            {
                // The collector is passed to the setter so it can report per-property issues. Only
                // exceptions that escape reach the catch below.
                EngravingPositionPropertySetter.SetAll(engravingPosition, stagedEngravingPosition, diagnosticCollector);
            }
            catch (System.Exception ex)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedEngravingPosition, ObjectType.EngravingPosition, ex.Message));
            }
        }
    }
}
