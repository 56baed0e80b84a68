/*
 * Stages of a long-running process, marked Serializable so a stage value can be serialized; None
 * is zero.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ProgressNotifier
{
    /// <summary>
    /// Indicates location in process.
    /// </summary>
    [Serializable()]
    public enum ProgressStage
    {
        None,
        Initializing,
        Converting,
        Loading,
        Merging,
        Unloading,
        // members named by 007, written here; numbers not in the first commit
        PreConversion,
        PostConversion,
        LoadingProject,
        UpgradingDatabase,
        PostUpgradeDatabase,
        Saving,
        Closing,
        LoadingAssemblies,
        // members named by 047, written here; numbers not in the first commit
        AfterSettingExternalDependencies = 14,
        BeforeLoading = 15,
        LoadingFile = 16,
        MappingFiles = 17
    }
}
