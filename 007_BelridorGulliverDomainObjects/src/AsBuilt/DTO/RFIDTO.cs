/*
 * Copies a field information request's type, status, description, details, response and
 * requester's first and last name into a flat record, taking every value from the RFI without
 * conversion.
 */
using Belridor.Gulliver.DomainObjects;
namespace AsBuilt.DTO
{
    public class RFIDTO : AsBuiltDomainObjectsBaseDTO
    {
        public RFIDTO() { }
        public RFIDTO(RFI rFI) : base(rFI.ObjectType, rFI.Id, rFI.Name)
        {
            RFIType = rFI.RFIType;
            Description = rFI.Description;
            FirstName = rFI.FirstName;
            LastName = rFI.LastName;
            Response = rFI.Response;
            Details = rFI.Details;
            RFIStatus = rFI.RFIStatus;
        }
        public string Description { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public RFIType RFIType { get; set; }
        public string Response { get; set; }
        public RFIStatus RFIStatus { get; set; }
        public string Details { get; set; }
    }
}
