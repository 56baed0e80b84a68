using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Model class for storing OnBoarding Message data.
    /// </summary>
    public class OnBoardingMessageData
    {
        /// <summary>
        /// Gets or sets the message key.
        /// </summary>
        public int Key { get; set; }

        /// <summary>
        /// Gets or sets the Iscloudmessage is populated on canvas view or not.
        /// </summary>
        public bool IsShownOnCanvasView { get; set; }

    }
}
