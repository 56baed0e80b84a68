/*
 * Defines the nested place-data shape for the export: a location of postal address and geometry,
 * application data naming intended system types, and free-form tags. Nested containers start as
 * new instances, so they serialize as objects rather than null unless a caller replaces them.
 */
namespace Belridor.PCDesigner.OnPremSupport.OnPremExports
{
    public class PlaceDataOnPremDto
    {
        public LocationOnPremDto Location { get; set; } = new();
        public ApplicationDataOnPremDto ApplicationData { get; set; } = new();
        public object Tags { get; set; } = new ();
    }
   public class LocationOnPremDto
   {
        public AddressOnPremDto Address { get; set; } = new AddressOnPremDto();
        public GeometryOnPremDto Geometry { get; set; } = new GeometryOnPremDto();
    }

    public class AddressOnPremDto
    {
        public string? AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public string? AddressLine3 { get; set; }
        public string? City { get; set; }
        public string? Country { get; set; }
        public string? State { get; set; }
        public string? ZipCode { get; set; }
    }

    public class GeometryOnPremDto
    {
        /// <summary>
        /// Typed as object so any coordinate shape fits; the place-data export assigns a
        /// two-element latitude-longitude array.
        /// </summary>
        public object? Coordinates { get; set; }
        public string? Type { get; set; }
    }

    public class ApplicationDataOnPremDto
    {
        public List<string> IntendedSystemType { get; set; } = new();
    }
}
