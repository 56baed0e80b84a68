/*
 * Written from its caller (declared nowhere in the first commit): the prerequisite screen keeps
 * one of these per prerequisite; each starts Pending, turns Installing while its installer runs,
 * Installed once the check finds it and Failed when its installer throws.
 */
namespace Belridor.Gulliver.QuantumResi.PrerequisiteInstallation
{
    public enum InstallationStatus
    {
        Pending,
        Installing,
        Installed,
        Failed
    }
}
