/*
 * Ranks panel feeds: MainBreakers gives 2, MainLugsOnly gives 1, and any other member falls back
 * to its own underlying integer value.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class PowerPanelFeedExtensionMethods
    {
        public static int GetPriority(this PowerPanelFeed powerPanelFeed)
        {
            switch (powerPanelFeed)
            {
                case PowerPanelFeed.MainBreakers:
                    return 2;
                case PowerPanelFeed.MainLugsOnly:
                    return 1;
                default:
                    return (int)powerPanelFeed;
            }
        }
    }
}
