/*
 * Bindable wrapper for a loadshed object whose parent is a processor system.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class LoadshedModelView : DomainObjectModelViewBase, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>
{
}
