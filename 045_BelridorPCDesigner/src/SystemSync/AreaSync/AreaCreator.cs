/*
 * Brings a cloud-staged area into the local project as a new Area. Create builds the domain object
 * on the application dispatcher: it finds the parent, either the project's root area or the result
 * of ObjectSyncHelper, and adds a child keyed by the staged ExtendedObjectId. Only when an area
 * results does it pass the object to AreaPropertySetter. Every failure is recorded in the
 * diagnostic collector as a non-recoverable error instead of being thrown, so a null area means
 * this staged area was skipped.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.AreaSync;

internal static class AreaCreator
{
    public static void Create(
        StagedCloudArea stagedArea,
        IDiagnosticCollector diagnosticCollector,
        IDomainObjectLoader domainObjectLoader
    )
    {
        // Declared outside the delegate so the area built on the dispatcher can be read here after
        // the call returns.
        Area? area = null;
        UtilityFunctions.RunOnApplicationDispatcher(() =>
        {
            area = CreateDomainObject(stagedArea, diagnosticCollector, domainObjectLoader);
        });

        // A null area means creation already recorded an error, so there is nothing to update.
        if (area != null)
        {
            UpdateProperties(area, stagedArea, diagnosticCollector);
        }
    }

    private static Area? CreateDomainObject(
        StagedCloudArea stagedArea,
        IDiagnosticCollector diagnosticCollector,
        IDomainObjectLoader domainObjectLoader
    )
    {
        Area? area = null;
        try
        {
            UtilityFunctions.RunOnApplicationDispatcher(() =>
            {
                try
                {
                    Area? parentArea;
                    // An empty ParentId puts the area directly under the project's root area. Any
                    // other value, null included, is resolved by GetParentArea.
                    if (stagedArea.ParentId == string.Empty)
                    {
                        Project project =
                            (Project)domainObjectLoader.Fetch(1, ObjectType.Project)!;
                        parentArea = project?.GetRootArea();
                    }
                    else
                    {
                        parentArea = ObjectSyncHelper.GetParentArea(
                            stagedArea.ParentId,
                            domainObjectLoader,
                            diagnosticCollector
                        );
                    }

                    if (area is null)
                    {
                        // The new area carries the staged ExtendedObjectId, which later updates
                        // use to find it through FetchXid. If no parent was found, the
                        // null-conditional leaves area null.
                        area = parentArea?.AddNewAreaWithXid(stagedArea.ExtendedObjectId);
                    }
                }
                catch (PreValidationException ex)
                {
                    HandleAreaCreationException(stagedArea, ex, diagnosticCollector);
                }
            });

            // Catches every path that ends without an area, such as a missing project or parent,
            // and reports it as a creation failure.
            if (area is null)
            {
                diagnosticCollector.AddNonRecoverableError(
                    new DomainObjectCreationError(stagedArea!, ObjectType.DOT_Area, "no area was created or found")
                );
            }
        }
        catch (PreValidationException ex)
        {
            HandleAreaCreationException(stagedArea, ex, diagnosticCollector);
        }
        catch (Exception ex)
        {
            diagnosticCollector.AddNonRecoverableError(
                new DomainObjectCreationError(stagedArea, ObjectType.DOT_Area, ex.Message)
            );
        }

        return area;
    }

    private static void UpdateProperties(
        Area area,
        StagedCloudArea stagedArea,
        IDiagnosticCollector diagnosticCollector
    )
    {
        try
        {
            AreaPropertySetter.SetAll(area, stagedArea, diagnosticCollector);
        }
        catch (Exception ex)
        {
            diagnosticCollector.AddNonRecoverableError(
                new DomainObjectUpdationError(stagedArea, ObjectType.DOT_Area, ex.Message)
            );
        }
    }

    private static void HandleAreaCreationException(
        StagedCloudArea stagedArea,
        PreValidationException ex,
        IDiagnosticCollector diagnosticCollector
    )
    {
        diagnosticCollector.AddNonRecoverableError(
            new DomainObjectCreationError(stagedArea, ObjectType.DOT_Area, ex.Message)
        );
    }
}
