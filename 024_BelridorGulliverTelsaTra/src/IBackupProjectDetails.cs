/*
 * Describes a project being backed up, with nullable cloud ids, location and project names, and a
 * project Guid. CountryName and GUIProjectId have getters only here.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public interface IBackupProjectDetails
    {
        Guid? PlaceId { get; set; }
        Guid? ArtifactId { get; set; }
        Guid? DesignOptionId { get; set; }
        String CountryName { get; }
        String StateName { get; set; }
        String CityName { get; set; }
        String ProjectName { get; set; }
        Guid GUIProjectId { get; }
    }
}
