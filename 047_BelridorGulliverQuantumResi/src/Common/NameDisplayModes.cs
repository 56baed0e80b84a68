/*
 * How a name is shown: with its path, alone, or with its path to the project.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum NameDisplayModes
    {
        NameWithPath = 0,
        NameOnly = 1,
        NameWithPathToProject = 2
    }   
}
