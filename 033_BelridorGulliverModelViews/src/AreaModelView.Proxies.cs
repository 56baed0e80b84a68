/*
 * Empty concrete subclass of the abstract AreaModelView, which the ProxiedBy attribute names as
 * its proxy type.
 */

namespace Belridor.Gulliver.ModelViews
{
    public class AreaProxy : Belridor.Gulliver.ModelViews.AreaModelView
    {

    }
}
