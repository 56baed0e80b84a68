/*
 * Callback that receives a ProjectFileActionResult, and the kinds of project file action, LoadFile
 * 0 through ReloadFile 4 by position.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Project file action event handler declaration
    /// </summary>
    public delegate void ProjectFileActionCompletedEventHandler(ProjectFileActionResult result);

    /// <summary>
    /// Enum representing types of operations on project file
    /// </summary>
    public enum ProjectFileActionType
    {
        LoadFile,
        CloseFile,
        MergeFile,
        SaveFile,
        ReloadFile,
        // members named by 047, written here; numbers not in the first commit
        LoadSelected = 7
    }
}
