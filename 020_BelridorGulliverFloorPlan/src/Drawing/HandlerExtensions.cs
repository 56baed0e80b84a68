/*
 * Picks the handler type used to decide how connections are faded: a connection handler that
 * currently has a reordering handler reports that handler's type instead of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using HandlerType = Belridor.Gulliver.FloorPlan.Drawing.HandlerType;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal static class HandlerExtensions
    {
        /// <summary>
        /// If handler has reordering handler, return reordering handler type. If not, return handler type.
        /// During reordering the connections under the reordering device should not change its opacity.
        /// </summary>
        /// <param name="handler"></param>
        /// <returns></returns>
        internal static HandlerType GetHandlerTypeForOpacity(this IHandler handler)
        {
            // Any other handler, or a connection handler without a reordering handler, falls
            // through to its own Type.
            if (handler is ConnectionHandler connectionHandler && connectionHandler.ReorderingHandler != null)
            {
                return connectionHandler.ReorderingHandler.Type;
            }

            return handler.Type;
        }
    }
}
