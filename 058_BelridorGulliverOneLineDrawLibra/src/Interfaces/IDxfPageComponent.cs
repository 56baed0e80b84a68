/*
 * Wraps an untyped CAD object, which may be a reference, together with a tree of child components.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces
{
    public interface IDxfPageComponent
    {
        object Component { get; }

        bool IsReference { get; }

        IList<IDxfPageComponent> SubPageComponents { get; }

        void AddSubPageComponent(IDxfPageComponent pageComponent);
    }
}
