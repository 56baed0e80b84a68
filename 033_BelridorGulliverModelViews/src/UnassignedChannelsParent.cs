/*
 * Holds a settable collection of unassigned channels under a plain model view parent.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    public class UnassignedChannelsParent : ModelViewBase
    {
        public UnassignedChannelsParent()
        {
            InitializeMyself();
        }

        /// <summary>
        /// Auto-property that raises no change notification when it is replaced.
        /// </summary>
        public ObservableCollection<ChannelInfoModel> UnassignedChannels
        {
            get; set;
        }
    }
}
