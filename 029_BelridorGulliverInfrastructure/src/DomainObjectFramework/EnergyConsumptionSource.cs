/*
 * Flags for where energy use comes from; the bits combine, so Hvac | Lights gives 3.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
   /// <summary>
   /// The types of Energy Consumption Source to be have a bit-wise flag operation , as indicated by the flags
   /// attribute. Each source will have a bit field representing a numeric value of the power of 2, a binary
   /// representation that is a byte with just one 1 and the rest 0s (Ex. 1, 1x2 = 2, 2x2= 4)
   /// </summary>
   [Flags]
   public enum EnergyConsumptionSource
   {
      /// <summary>
      /// HasFlag(Unknown) is true for every value, because zero sets no bits, so test for Unknown
      /// with equality.
      /// </summary>
      Unknown = 0,
      Hvac    = 1,
      Lights  = 2,
      // members named by 007, written here; numbers not in the first commit
      CALCULATED = 4
   }
}
