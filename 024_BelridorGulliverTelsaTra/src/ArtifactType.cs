/*
 * Artifact kinds; their declared order gives them the values 0 and 1.
 */
namespace Belridor.Gulliver.TelsaTra;

public enum ArtifactType
{
    ProjectDatabase,
    SYSTEM_PROGRAMMING
}
