/*
 * Clipboard contract: SetData stores a cut object together with its domain object and UI context.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    public interface IClipboard
    {
        void SetData(object objectToCut, object domainObjectToCut, object cutUIContext);

        void ClearClipboard();

        IList<object> ClipboardData { get; }
    }
}
