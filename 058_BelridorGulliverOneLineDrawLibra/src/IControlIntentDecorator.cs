/*
 * Declares placeable report elements with a settable insertion point and read-only bounds; the
 * item variant also exposes the report item it decorates.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary;

public interface IControlIntentDecorator
{
    Point InsertionPoint { get; set; }
    Bounds Bound { get; }
}

public interface IControlIntentItemDecorator : IControlIntentDecorator
{
    IControlIntentItem ObjectToDecorate { get; }
}
