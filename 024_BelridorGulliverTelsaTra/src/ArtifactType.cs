/*
 * Artifact kinds; their declared order gives them the values 0 and 1.
 */
namespace Belridor.Gulliver.TelsaTra;

public enum ArtifactType
{
    ProjectDatabase,
    SYSTEM_PROGRAMMING,
    // named by 066's DataPreparationServiceForPlaces (a place's design-option artifact); number not in the first commit
    DesignOption = 2
}
