/*
 * Bit flags saying whether a switch leg controller association is normal, remote or both.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [Flags]
    public enum ZoneControlUISwitchLegControllerAssociationTypes
    {
        None = 0,
        [I18NInformation((int)GeneralLanguageResourceIdApps.ZoneStateNormal)]
        Normal = 1 << 0,
        [I18NInformation((int)GeneralLanguageResourceIdApps.LabelDefaultControlIsRemote)]
        Remote = 1 << 1,
        /// <summary>
        /// LocalAndRemote is Normal | Remote, which equals 3, and it has no text of its own.
        /// </summary>
        LocalAndRemote = Normal | Remote,
        // members named by 007, written here; numbers not in the first commit
        AlwaysLocal = 16,
        AlwaysRemote = 32,
        LocallyAssigned = 4,
        SharedSwitchLegZoneControlUIAssociation = 8,
        // named by 033, written here; numbers not in the first commit
        LocalAndRemoteZone = 64,
        NotAssigned = 128,
        RemoteSwitchControlled = 256,
        // members named by 047, written here; numbers not in the first commit
        Input = 0x200
    }
}
