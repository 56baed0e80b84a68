/*
 * Common base for trigger actions; ActionBase is null when the domain object is another type.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class ActionBaseModelView : DomainObjectModelViewBase, IParentModelViewType<TriggerModelView, Trigger>
{
    internal ActionBase ActionBase => DomainObject as ActionBase;

    public ActionBaseModelView()
    {
    }
}
