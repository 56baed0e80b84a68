namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
   /// <summary>
   /// Marks an object that can be dumped as a string for debugging purposes.
   /// </summary>
   public interface IDebugLoggable
   {
      /// <summary>
      /// Obtains a loggable string for debugging purpose.
      /// </summary>
      string ToDebugString();
   }
}
