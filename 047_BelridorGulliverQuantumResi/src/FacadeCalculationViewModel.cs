/*
 * Gives the facade calculation screen the location of the integration PDF. The path is rebuilt
 * from the application's read-only files folder every time it is read.
 */
using System.IO;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Defines the facade calculation view model for the design tool module for QuantumResi.
    /// Implements the <see cref="Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase" />
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase" />
    public class FacadeCalculationViewModel : ViewModelBase
    {
        #region Public Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            // Adds nothing to the base initialization.
            base.Initialize();
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        public string Path
        {
            get
            {
                // System.IO.Path is written in full because inside this class the name Path refers
                // to this property. For example, a read-only folder of C:\App\Files gives
                // C:\App\Files\IntegrationInfo.pdf. Nothing checks that the file exists.
                return System.IO.Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, "IntegrationInfo.pdf");
            }
        }

        #endregion
    }
}
