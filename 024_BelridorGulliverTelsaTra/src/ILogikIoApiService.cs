/*
 * Wraps a Logik.io product configuration session. StartConfiguration opens a session from a start
 * request, and GetConfiguration, SaveConfiguration and UpdateConfiguration act on an existing one
 * through its configuration ID. Every call returns the same nullable response DTO type, so callers
 * handle a null result the same way at each step.
 */
namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// SaveConfiguration and UpdateConfiguration take the same request DTO type, so the method called,
/// not the payload type, picks the operation.
/// </summary>
public interface ILogikIoApiService
{
    /// <summary>
    /// Get Logik.io Configuration
    /// </summary>
    /// <param name="configurationId">Logik.io Configuration ID</param>
    /// <returns>LogikIoConfigResponseV2Dto</returns>
    Task<LogikIoConfigResponseV2Dto?> GetConfiguration(string configurationId, CancellationToken cancellationToken);

    /// <summary>
    /// Start Logik.io Configuration
    /// </summary>
    /// <param name="requestContent">LogikIoStartConfigV2RequestDto</param>
    /// <returns>LogikIoConfigResponseV2Dto</returns>
    Task<LogikIoConfigResponseV2Dto?> StartConfiguration(LogikIoStartConfigV2RequestDto requestContent, CancellationToken cancellationToken);

    /// <summary>
    /// Save or Save and Freeze the Logik.io Configuration
    /// </summary>
    /// <param name="configurationId">Logik.io Configuration ID</param>
    /// <param name="requestContent">LogikIoUpdateOrSaveConfigRequestDto</param>
    /// <returns>LogikIoConfigResponseV2Dto</returns>
    Task<LogikIoConfigResponseV2Dto?> SaveConfiguration(string configurationId, LogikIoUpdateOrSaveConfigRequestDto requestContent, CancellationToken cancellationToken);

    /// <summary>
    /// Update Logik.io Configuration
    /// </summary>
    /// <param name="configurationId">Logik.io Configuration ID</param>
    /// <param name="requestContent">LogikIoUpdateOrSaveConfigRequestDto</param>
    /// <returns>LogikIoConfigResponseV2Dto</returns>
    Task<LogikIoConfigResponseV2Dto?> UpdateConfiguration(string configurationId, LogikIoUpdateOrSaveConfigRequestDto requestContent, CancellationToken cancellationToken);
}
