/*
 * Lists the search scopes for canvas view reports; numbering starts at 1, so the default value 0
 * names no scope.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Options for Canvas View Reports
    /// </summary>
    public enum CanvasViewSearchScopeOptions
    {
        [I18NInformation(7127)]
        Project = 1,
        [I18NInformation(36928)]
        Floor = 2,
        [I18NInformation(36929)]
        Sheet = 3,
        // members named by 047, written here; numbers not in the first commit
        CurrentFloor = 4,
        OnlyOpenCanvas = 5,
        PresentlyOpenCanvases = 6
    }
}
