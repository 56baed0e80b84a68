namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
   using System.Runtime.Serialization;

   /// <summary>
   /// Error DTO is to manage the error in the service
   /// </summary>
   [DataContract]
   public class SpecSheetServiceErrorDto
   {
      /// <summary>
      /// Set or Gets the error code for the spec submittal service
      /// </summary>
      [DataMember]
      public ErrorCode ErrorCode { get; set; }

      /// <summary>
      /// Set or Gets the error description for the spec submittal service
      /// </summary>
      [DataMember]
      public string ErrorMessage { get; set; }
   }
}
