/*
 * Turns a connected PoE item into a two-line caption. The first line holds a localized direction
 * word, then a page label and the page number. The second line holds the linked item's full path;
 * for a port, it holds instead the parent path, a localized position label and the port number.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    public static class PoEConnectedItemExtensions
    {
        public static string GetReferenceText(this IPoEConnectedItem connectedItem, bool isOutConnection)
        {
            var shortPageText = string.Empty;
            var pageNumberText = string.Empty;
            // A page number of -1 leaves both page texts empty, so the first line becomes just the
            // direction word followed by two spaces.
            if (connectedItem.PageNumber != -1)
            {
                shortPageText = VisualIdManager.GetManager().GetString(I18NStringKey.I18NStringKey26458);
                pageNumberText = connectedItem.PageNumber.ToString();
            }

            var connectionType = isOutConnection
                                    ? VisualIdManager.GetManager().GetString(I18NStringKey.I18NStringKey19394)
                                    : VisualIdManager.GetManager().GetString(I18NStringKey.I18NStringKey19391);
            string poeCoupler;
            if (connectedItem.ConnectionType == PoEReportConnectionType.PoEPort)
            {
                var templateForPosition = VisualIdManager.GetManager().GetString(I18NStringKey.I18NStringKey18149);
                // Example: for page 7 and port 3 this gives "<direction> <label> 7", a newline,
                // then "<parent path>:<position label> 3".
                poeCoupler = string.Format("{0} {1} {2}{3}{4}:{5} {6}",
                                           connectionType, shortPageText, pageNumberText,
                                           Environment.NewLine, connectedItem.ParentFullPath, templateForPosition, connectedItem.PortNumber);
            }
            else
            {
                poeCoupler = string.Format("{0} {1} {2}{3}{4}",
                                           connectionType, shortPageText, pageNumberText,
                                           Environment.NewLine, connectedItem.FullPath);
            }

            return poeCoupler;
        }
    }
}
