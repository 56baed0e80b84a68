/*
 * Contract for one prerequisite: its name, its type, its installations, and status checks for all
 * of them or for a single one.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    public interface IPrerequisite
    {
        string Name { get; }

        PrerequisiteType Type { get; }

        IReadOnlyCollection<Installation> Installations { get; }

        bool IsInstalled();

        PrerequisiteInstallStatus IsInstalled(Installation installation);
    }
}
