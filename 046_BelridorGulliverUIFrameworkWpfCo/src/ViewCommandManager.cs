/*
 * Written for the build (the first commit names it and lacks it): the type of
 * IViewCommandSource.ViewCommandManager, the editing commands of a view that supplies its own.
 * Nothing in the tree implements IViewCommandSource or calls a member of it, so it has none.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class ViewCommandManager
    {
    }
}
