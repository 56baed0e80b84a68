/*
 * Requests for details of a local package, with subclasses adding identifiers.
 * ImportTemplatedSystemDetailsRequestDto derives from the place-child request, so it carries
 * PackagePath, PlaceID and SystemID. All of them inherit a Validate that always returns true.
 */
using Belridor.Gulliver.TelsaTra;
using System;
namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public class ImportPackageDetailsRequestDto: IPlaceFirstMessagePayload
    {
       public string? PackagePath { get; set; }

        public bool Validate()
        {
            return true;
        }
    }

    public class ImportPlaceChildDetailsRequestDto : ImportPackageDetailsRequestDto
    {
        
        public Guid PlaceID { get; set; }

    }

    public class ImportTemplateDetailsRequestDto : ImportPackageDetailsRequestDto
    {

        public Guid TemplateID { get; set; }
    }

    public class ImportTemplatedSystemDetailsRequestDto : ImportPlaceChildDetailsRequestDto
    {

        public Guid SystemID { get; set; }
    }

}
