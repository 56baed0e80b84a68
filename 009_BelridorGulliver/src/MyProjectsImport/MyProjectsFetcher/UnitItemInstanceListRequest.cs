/*
 * Fetches the unit item instances of one solution option from the URI given at construction and
 * reads them as UnitItemInstanceDto items. The base class then drops devices that lack an area
 * UID, valid product info, a model number (except for shades) or a source line item UID.
 */
using System.Collections.Generic;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    /* This class fetches json body to return a List of UnitItemInstanceDto */
    internal class UnitItemInstanceListRequest : MyProjectsBaseRequest
    {
        private readonly string unitItemInstanceUri;

        private const string logMessageForFilteredDto = "Warning, some Unit Item Instance DTO were dropped in UnitItemInstanceListRequest due to validation issues!";

        public UnitItemInstanceListRequest(string unitItemInstanceUri)
        {
            this.unitItemInstanceUri = unitItemInstanceUri;
        }

        protected override IEnumerable<IMyProjectImportDto> FetchInternal(IDictionary<string, string> requestHeaders)
        {
            return DoFetchInternal<UnitItemInstanceDto>(unitItemInstanceUri, requestHeaders);
        }

        protected override string LogMessageForFilteredDto => logMessageForFilteredDto;
    }
}
