/*
 * Finds a place's on-premises server id, stored under a metadata key in the place's application
 * data. It tries the cloud copy of the place first, forcing a refresh, and then falls back to the
 * local place package that is currently open. Every lookup returns null instead of throwing when
 * the id is missing, blank, or cannot be read.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.PlaceFirst;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem;

[BelridorLogging]
internal static partial class PlaceXidHelper
{
    private class LogT { }
    private const string PlaceXidMetadataKey = "PlaceXidMetadata";

    /// <summary>
    /// Returns a path only when one is set and it has a place-package extension. Otherwise it
    /// returns null.
    /// </summary>
    internal static string GetOpenLocalPlacePackagePath()
    {
        var localPlacePackagePath = PlaceImportUIService.LocalPlacePackagePath;
        return !string.IsNullOrEmpty(localPlacePackagePath)
               && ProjectDatabaseFileExtension.IsPlacePackage(localPlacePackagePath)
            ? localPlacePackagePath
            : null;
    }

    /// <summary>
    /// Returns null only when both the cloud lookup and the local package lookup find nothing.
    /// </summary>
    internal static async Task<string> ResolveAsync(Guid placeId)
    {
        return await TryGetFromCloudAsync(placeId, true)
               ?? TryGetFromOpenLocalPackage();
    }

    internal static async Task<string> TryGetFromCloudAsync(Guid placeId, bool forceRefresh = false)
    {
        try
        {
            var cloudPlace = await PlaceApiHelper
                .GetPlaceDetailsFromCloud(placeId, CancellationToken.None, forceRefresh);
            // A missing place, DTO, or application data all give null.
            if (cloudPlace?.Dto?.ApplicationData is not null)
            {
                // A value whose string form is empty counts as not found.
                if (cloudPlace.Dto.ApplicationData.TryGetValue(PlaceXidMetadataKey, out var xidMetadata)
                    && !string.IsNullOrEmpty(xidMetadata?.ToString()))
                {
                    Log.LogInformation("OnPrem | PlaceXid found in cloud for PlaceId: {PlaceId}", placeId);
                    return xidMetadata.ToString();
                }
            }

            return null;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "OnPrem | Error retrieving PlaceXid from cloud");
            return null;
        }
    }

    internal static string TryGetFromOpenLocalPackage()
    {
        var localPlacePackagePath = GetOpenLocalPlacePackagePath();
        return localPlacePackagePath is not null ? TryGetFromLocalPackage(localPlacePackagePath) : null;
    }

    internal static string TryGetFromLocalPackage(string packagePath)
    {
        try
        {
            // A payload that is not a PlaceDto gives null.
            var placePackage = PlaceImportUIService.GetPlaceDataFromLocalPlaceFile(packagePath);
            var localPlace = placePackage?.Payload as PlaceDto;
            if (localPlace?.ApplicationData is not null)
            {
                if (localPlace.ApplicationData.TryGetValue(PlaceXidMetadataKey, out var xidMetadata)
                    && !string.IsNullOrEmpty(xidMetadata?.ToString()))
                {
                    Log.LogInformation(
                        "OnPrem | PlaceXid found in local .pl package: {PackagePath}",
                        packagePath);
                    return xidMetadata.ToString();
                }
            }

            return null;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "OnPrem | Error retrieving PlaceXid from local .pl package {PackagePath}", packagePath);
            return null;
        }
    }

    private static ILogger<LogT> Log =>
        BelridorLogging<LogT>.Log;
}
