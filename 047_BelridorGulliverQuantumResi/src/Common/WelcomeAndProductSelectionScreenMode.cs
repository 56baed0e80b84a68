/*
 * Mode of the welcome and product selection screen. None is the zero default, and two modes create
 * a new project.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum WelcomeAndProductSelectionScreenMode
    {
        None,
        /// <summary>
        /// Switches to 'Create new project' mode.
        /// </summary>
        CreateNewProjectInPlaces,
        CreateNewProjectFromFileBased
    }
}
