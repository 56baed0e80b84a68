/*
 * Loads prerequisites and installs one at a time; disposal removes temporary installer copies.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.PrerequisiteInstallation
{
    public interface IPrerequisiteInstaller: IDisposable
    {
        IEnumerable<IPrerequisite> GetPrerequisites();

        void BeginInstallation(IPrerequisite prerequisite);
    }
}
