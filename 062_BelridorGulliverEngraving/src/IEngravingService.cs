/*
 * Contract for the four personalization operations. Each takes a request list and a cancellation
 * token and returns a response that may be null. PStoreService implements it against the web
 * service.
 */
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.Engraving;

public interface IEngravingService
{
    Task<EngravingInfoResponseDto?> GetEngravingData(List<EngravingInfoRequestDto> requestDTO, CancellationToken cancellationToken);
    Task<LockEngravingResponseDto?> LockEngravingID(List<LockEngravingRequestDto> lockEngravingRequestDto, CancellationToken cancellationToken);
    Task<ValidationResponseDto?> ValidateEngravingInfo(List<ValidationRequestDto> requestDTO, CancellationToken cancellationToken);
    Task<CloneEngravingResponseDto?> CloneEngravingInfo(List<CloneEngravingRequestDto> requestDTO, CancellationToken cancellationToken);
}
