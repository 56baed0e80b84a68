namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
   using System.Runtime.Serialization;

   /// <summary>
   /// The Dto class for the response
   /// The request's response includes
   /// 1) Data - The actual spec sheet data in the service
   /// 2) Erorr Dto - The error occured if any for the corressponding request
   /// 3) Has Error - flag to determine if the method has error or not
   /// </summary>
   [DataContract]
   public class SpecSheetServiceResponseDto
   {
      /// <summary>
      /// Sets or Gets the service object to retrieve data from
      /// </summary>
      [DataMember]
      public SpecSheetDataDto Data { get; set; }

      /// <summary>
      /// Sets or Gets the instance of errordto containing the error in case of 
      /// error occuring in the service side
      /// </summary>
      [DataMember]
      public SpecSheetServiceErrorDto ErrorDetail { get; set; }

      /// <summary>
      /// Sets or Gets a boolean flag to determine if the method call has error or not
      /// </summary>
      [DataMember]
      public bool HasError { get; set; }
   }
}
