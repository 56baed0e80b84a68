using Belridor.Gulliver.Infrastructure.NonProductSpecificGlobalPreferences;
using Belridor.Gulliver.Infrastructure.PersistenceServices;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AboutBoxFactory;
using Belridor.Gulliver.Infrastructure.Utilities.DebugFeatures;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.AppSettingsConfiguration;
using Belridor.Gulliver.ModelViews.ButtonEngraving;
using Belridor.Gulliver.ModelViews.DebugFeatures.Contracts;
using Belridor.Gulliver.ModelViews.Events;
using Belridor.Gulliver.QuantumResi.Common.Helpers;
using Belridor.Gulliver.QuantumResi.Main.Web;
using Belridor.Gulliver.QuantumResi.Main.Web.MessageWebpageData;
using Belridor.Gulliver.QuantumResi.Main.Web.Service;
using Belridor.Gulliver.QuantumResi.Main.ViewModels.MessageWindowData;
using Belridor.Gulliver.QuantumResi.Main.Web.MessageData;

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
