namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
   using System.Runtime.Serialization;

   /// <summary>
   /// The specsheet data returned by the service is an array in csv format
   /// Each spec sheet is converted in to a object of SpecSheetDataDto class
   /// </summary>
   [DataContract]
   public class SpecSheetDataDto
   {
      /// <summary>
      /// Sets or Gets an array of model number that the spec sheets is being generated for
      /// </summary>
      [DataMember]
      public string[] FailedModelNumber { get; set; }

      /// <summary>
      /// Sets or Gets the page count for the specified spec sheet
      /// </summary>
      [DataMember]
      public int PageCount { get; set; }

      /// <summary>
      /// Sets or Gets the Unique URL of the specsheet, from which is can be downloaded
      /// </summary>
      [DataMember]
      public string URL { get; set; }
   }
}
