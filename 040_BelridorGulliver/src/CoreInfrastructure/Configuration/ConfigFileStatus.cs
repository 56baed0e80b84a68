/*
 * Reports the outcome of looking for a configuration file: unknown is 0 and the other states
 * follow as 1 to 3.
 */
namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{

    public enum ConfigFileStatus
    {
        unknown=0,
        fileOK,
        environmentalVariableDoesNotExist,
        fileNotFound,
        // members named by 047, written here; numbers not in the first commit
        LoadedSuccessfully = 4
    }
}
