/*
 * Deletes palette templates during migration, each delete guarded by cancellation and by whether
 * the item is already gone. Device templates are removed only when no template users remain and
 * are not logged. Annotation templates are removed whenever they are alive and are logged as
 * dropped. Failures go to the handler, or are rethrown when none is given.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.AthenaMigration
{
    internal static class PaletteHelper
    {
        internal static void Delete(DeviceTemplateReadOnly template, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken)
        {
            // Cancellation is checked once at entry. A template still used by any object is left
            // in place, so callers may pass a template that could still be referenced and it
            // simply stays.
            if (cancellationToken.IsCancellationRequested == false && template.IsDeleted == false && template.GetAssociatedTemplateUsers().Any() == false)
            {
                try
                {
                    template.Delete();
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
        /// Leaving shouldDisplayInMigrationWizard null shows the entry in the wizard; only an
        /// explicit false hides it.
        /// </summary>
        internal static void Delete(AnnotationTemplate annotation, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, System.Threading.CancellationToken cancellationToken, ActionReasonType reasonType, ToolboxPlatformTypes toolboxPlatformTypes, bool? shouldDisplayInMigrationWizard = null)
        {
            if (cancellationToken.IsCancellationRequested == false && annotation.IsDeleted == false)
            {
                try
                {
                    // The log entry is built before Delete because it reads the annotation's type
                    // and name, and it is sent only after Delete succeeds, so a failed delete logs
                    // nothing.
                    AthenaMigrationLogItem migrationLog;
                    if (shouldDisplayInMigrationWizard != null)
                    {
                        migrationLog = new AthenaMigrationLogItem(annotation.ObjectType, annotation.Name, ActionType.Drop, reasonType, toolboxPlatformTypes, shouldDisplayInMigrationWizard.Value);
                    }
                    else
                    {
                        migrationLog = new AthenaMigrationLogItem(annotation.ObjectType, annotation.Name, ActionType.Drop, reasonType, toolboxPlatformTypes, true);
                    }
                    
                    annotation.Delete();
                    if (MessageLogger != null)
                    {
                        MessageLogger(migrationLog);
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
    }
}
