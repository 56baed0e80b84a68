/*
 * Always fails: it returns a Failed result whose only error, under NotImplementedYet, carries the
 * localized message that the product does not support the connection.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class NotImplementedConnectionCreator : IConnectionCreator
    {
        public ConnectionActionResult Connect(ConnectionShape connectionShape)
        {
            var overlayData = new ConnectionActionResult { Status = ConnectionStatus.Failed };
            var message = new Dictionary<Enum, string>();
            // The text is looked up on every call, and the shape is left untouched because no
            // connection is attempted.
            message.Add(ConnectionErrorCode.NotImplemented, VisualIdManager.GetManager().GetString(I18nStringkeyGulliverProductConfiguration.ProductDoesNotSupportConnection));
            overlayData.Errormessage = message;
            return overlayData;
        }
    }
}
