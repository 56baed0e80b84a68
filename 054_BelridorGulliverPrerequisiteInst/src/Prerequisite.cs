/*
 * Groups the installations of one prerequisite under a single type; PrerequisitePackage wraps the
 * list deserialized from the embedded JSON. The prerequisite passes Type to each installation so
 * the installation runs the matching check.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    public class Prerequisite : IPrerequisite
    {
        #region Collection<Installation> Installations

        /// <summary>
        /// Defaults to empty, so a prerequisite with no installations counts as installed.
        /// </summary>
        public IReadOnlyCollection<Installation> Installations { get; set; } = System.Array.Empty<Installation>();

        #endregion Collection<Installation> Installations

        #region IPrerequisite

        public string Name { get; set; }

        public PrerequisiteType Type { get; set; }

        public bool IsInstalled()
        {
            // True when no installation reports NotInstalled; NotRequired counts the same as
            // Installed.
            return !Installations.Any(i => i.IsInstalled(Type) == PrerequisiteInstallStatus.NotInstalled);
        }

        public PrerequisiteInstallStatus IsInstalled(Installation installation)
        {
            return installation.IsInstalled(Type);
        }

        #endregion IPrerequisite
    }

    public class PrerequisitePackage
    {
        public IEnumerable<Prerequisite> Prerequisites { get; set; } = System.Array.Empty<Prerequisite>();
    }
}
