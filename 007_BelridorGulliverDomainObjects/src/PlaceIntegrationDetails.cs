/*
 * Keeps a project's place, design option and artifact identifiers, and raises PropertyChanged when
 * one of them actually changes. Project name and location are read from Project.Fetch() on every
 * access and are never stored here. Write saves the three identifiers for ProjectId through the
 * ins_PlaceIntegrationDetails procedure. Fetch builds an instance from
 * sel_PlaceIntegrationDetails. ClearData and ClearArtifactDetails reset identifiers through the
 * same notifying setters, and only ClearData with persist set saves the cleared state.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
namespace Belridor.Gulliver.DomainObjects
{
  [BelridorLogging]
  public class PlaceIntegrationDetails : INotifyPropertyChanged, IBackupProjectDetails
  {
    /// <summary>
    /// Each read calls Project.Fetch() again and walks city, then state, then country, so any null
    /// link in that chain throws here.
    /// </summary>
    public string CountryName => Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo.Description;
    public string StateName
    {
      get => Project.Fetch().LocationCityInfo.LocationStateInfo.Description;
      // The setter always throws, so these location and name properties are read-only in practice.
      set => throw new NotSupportedException();
    }
    public string CityName
    {
      get => Project.Fetch().LocationCityInfo.Description;
      set => throw new NotSupportedException();
    }
    public string ProjectName { get => Project.Fetch().Name; set => throw new NotSupportedException(); }
    public Guid GUIProjectId { get => Project.Fetch().Guid; }
    /// <summary>
    /// Only the constructor and Fetch assign this.
    /// </summary>
    public uint ProjectId { get; private set; }
    private Guid? placeId;
    public Guid? PlaceId
    {
      get => placeId;
      set
      {
        // Setting the same value, including null over null, changes nothing and raises no event.
        if (PlaceId != value)
        {
          placeId = value;
          OnPropertyChanged(nameof(PlaceId));
        }
      }
    }
    private Guid? designOptionId;
    public Guid? DesignOptionId
    {
      get => designOptionId;
      set
      {
        if (designOptionId != value)
        {
          designOptionId = value;
          OnPropertyChanged(nameof(DesignOptionId));
        }
      }
    }
    private Guid? artifactId;
    public Guid? ArtifactId
    {
      get => artifactId;
      set
      {
        if (ArtifactId != value)
        {
          artifactId = value;
          OnPropertyChanged(nameof(ArtifactId));
        }
      }
    }
    private static ILogger<PlaceIntegrationDetails> Log => BelridorLogging<PlaceIntegrationDetails>.Log;
    public PlaceIntegrationDetails(uint projectId)
    {
      ProjectId = projectId;
    }
    internal void Write()
    {
      using (IDBProvider provider = DataAccessManager.NewProjectProvider("ins_PlaceIntegrationDetails"))
      {
        // Each identifier is sent either as its value or as DBNull.Value, so a cleared identifier
        // is written to the database as an explicit null.
        provider.Add("@ProjectID", ProjectId);
        if (PlaceId.HasValue)
        {
          provider.Add("@PlaceId", PlaceId.Value);
        }
        else
          provider.AddWithValue("@PlaceID", DBNull.Value);
        if (ArtifactId.HasValue)
        {
          provider.Add("@ArtifactID", ArtifactId.Value);
        }
        else
          provider.AddWithValue("@ArtifactID", DBNull.Value);
        if (DesignOptionId.HasValue)
        {
          provider.Add("@DesignOptionID", DesignOptionId.Value);
        }
        else
          provider.AddWithValue("@DesignOptionID", DBNull.Value);
        provider.ExecuteNonQuery();
      }
    }
    public static PlaceIntegrationDetails Fetch(uint id)
    {
      // If no row exists, the result keeps the given id and all three identifiers stay null.
      PlaceIntegrationDetails details = new(id);
      using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PlaceIntegrationDetails"))
      {
        provider.Add("@ProjectID", id);
        IBelridorDataReader reader = provider.ExecuteReader();
        // Only the first row is read.
        if (reader.Read())
        {
          // The stored ProjectID replaces the id passed in. The setters below raise
          // PropertyChanged, but a new object has no subscribers yet.
          details.ProjectId = reader.GetNotNullUInt32("ProjectID");
          details.PlaceId = reader.GetNullableGuid("PlaceID");
          details.ArtifactId = reader.GetNullableGuid("ArtifactID");
          details.DesignOptionId = reader.GetNullableGuid("DesignOptionID");
        }
      }
      return details;
    }
    public void ClearData(bool persist = false)
    {
      PlaceId = null;                                                                  // clear place id
      ClearArtifactDetails();                                                          // clear artifact id and design option id
      Log.LogInformation("Cleared Place Integration Details data");                  // log the clear
      if (persist) Write();                                                            // save it if needed
    }
    // clear artifact id and design option id
    public void ClearArtifactDetails()
    {
      // Each setter raises its own notification, so a full clear can raise up to three events, one
      // per identifier that was not already null.
      ArtifactId = null;
      DesignOptionId = null;
    }
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// The setters pass nameof values, so listeners receive the exact property names.
    /// </summary>
    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
