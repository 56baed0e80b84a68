/*
 * Wraps one line-item DTO and loads its configuration only when it is needed, storing it on the
 * DTO so the request is made at most once while the server returns a value.
 */
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement
{
    public class MyProjectUnitItemInstance : MyProjectImportDataObjectBase
    {
        private readonly IMyProjectsRequestProvider requestProvider;

        internal MyProjectUnitItemInstance(UnitItemInstanceDto unitItemInstanceDto, IMyProjectsRequestProvider requestProvider)
        {
            if (unitItemInstanceDto == null)
            {
                throw new ArgumentException("unitItemInstanceDto must be non-null");
            }
            
            if (requestProvider == null)
            {
                throw new ArgumentException("requestProvider must be non-null");
            }

            this.unitItemInstanceDto = unitItemInstanceDto;
            this.requestProvider = requestProvider;
        }

        /// <summary>
        /// The MyProject UnitItemInstanceDto this instance intends to wrap around.
        /// </summary>
        public UnitItemInstanceDto unitItemInstanceDto { get; private set; }

        internal UnitItemInstanceConfiguration GetConfiguration()
        {
            if (unitItemInstanceDto.Configuration == null)
            {
                // The fetched configuration is written back onto the DTO, so anything holding the
                // same DTO sees it too. A null result leaves the field null, and the next call
                // requests it again.
                unitItemInstanceDto.Configuration = requestProvider.BuildUnitItemInstanceConfurationRequest(this.unitItemInstanceDto.Href).GetConfiguration();
            }

            return unitItemInstanceDto.Configuration;
        }
    }
}
