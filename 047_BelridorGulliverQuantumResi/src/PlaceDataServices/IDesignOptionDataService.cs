/*
 * The design option a quote sends to the design cloud, made from the project (DesignOptionDataService),
 * and the cloud ids recorded back on the project.
 */
namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    using System.Threading;
    using System.Threading.Tasks;

    using Belridor.Gulliver.TelsaTra;

    /// <summary>
    /// Makes the design option of a quote.
    /// </summary>
    public interface IDesignOptionDataService
    {
        Task<DesignOptionDto> CreateDesignOptionDtoAsync(CancellationToken cancellationToken, string designOptionDescription = "", DesignOptionQuoteFilters filterDtos = null);

        void UpdateDomainObjectAndDtoMapping(DesignOptionDto designOptionDto);
    }
}
