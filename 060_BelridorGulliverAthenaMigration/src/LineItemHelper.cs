/*
 * Drops one line item and logs it with NotSupportedInAthena as the reason and with the platform
 * types from the item's own model info.
 */
using Belridor.Gulliver.DomainObjects;
using System;
using System.Threading;

namespace Belridor.Gulliver.AthenaMigration
{
    internal static class LineItemHelper
    {
        #region Methods
        /// <summary>
        /// A cancelled token, or an item that is already deleted, is skipped. Errors go to the
        /// handler, or are rethrown when there is none.
        /// </summary>
        internal static void Delete(LineItem lineItem, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    if (!lineItem.IsDeleted)
                    {
                        // Keyed by the item's path without the root area, and sent only if Delete
                        // returns.
                        var logItem = new AthenaMigrationLogItem(lineItem.ObjectType, lineItem.Path.FullPathWithoutRootArea, ActionType.Drop, ActionReasonType.NotSupportedInAthena, lineItem.ModelInfo.ToolboxPlatformTypes);
                        lineItem.Delete();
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

        #endregion Methods
    }
}
