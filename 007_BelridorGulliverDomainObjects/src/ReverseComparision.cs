/*
 * Sorts in descending order by negating each item's own CompareTo result, so a sort that uses this
 * comparer puts larger items first.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects
{
  [BelridorLoggingAttribute]
  public class ReverseComparision<T> : IComparer<T>
  where T : IComparable<T>
  {
    public int Compare(T x, T y)
    {
      return x.CompareTo(y) * (-1);
    }

    static ILogger<ReverseComparision<T>> Log => BelridorLogging<ReverseComparision<T>>.Log;
  }
}
