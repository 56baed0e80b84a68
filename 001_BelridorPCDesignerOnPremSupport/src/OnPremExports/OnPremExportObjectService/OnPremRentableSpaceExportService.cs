/*
 * Builds one record for each rentable space under the project's first processor system. Each
 * record lists the areas associated with the space and the activated processors found in those
 * areas. The local href is formed from the space's numeric Id, so an Id of 12 gives
 * /rentablespace/12.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using AreaDto = Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs.AreaDto;
using RentableSpaceOnPremDto = Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs.RentableSpaceOnPremDto;
using SystemDto = Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportDTOs.System;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports.OnPremExportObjectService;

public class OnPremRentableSpaceExportService
{
    public List<RentableSpaceOnPremDto> GetExportData()
    {
        Project project = Project.Fetch();
        List<RentableSpaceOnPremDto> rentableSpaceOnPremDtos = [];
        // Only AllProcessorSystems[0] is read, so rentable spaces under any other processor system
        // do not appear in this output.
        project.AllProcessorSystems[0].GetChildRentableSpaces().ForEach(rs =>
        {
            // Systems flattens the activated processors of every associated area in association
            // order, with no de-duplication. Areas holds one entry per association. Under
            // ProductType.LightSwitch every space takes the project name.
            RentableSpaceOnPremDto rentableSpaceOnPremDto = new()
            {
                XID = rs.Xid,
                // Check if product is lightSwitch and set Name based on product type
                Name = GulliverConfiguration.Instance.ProductType == ProductType.LightSwitch
                    ? project.Name
                    : rs.Name,
                Systems = rs.GetChildRentableSpaceAreaAssociations()
                        .SelectMany(rsa => rsa.AssociatedArea.GetAllProcessors()
                            .Where(ps => ps.IsActivated))
                        .Select(p => new SystemDto
                        {
                            XID = p.Xid
                        }).ToList(),
                LocalHref = $"/rentablespace/{rs.Id}",
                Areas = rs.GetChildRentableSpaceAreaAssociations().Select(rsa => new AreaDto() { XID = rsa.AssociatedArea.Xid }).ToList()
            };
            rentableSpaceOnPremDtos.Add(rentableSpaceOnPremDto);
        });
        return rentableSpaceOnPremDtos;
    }
}
