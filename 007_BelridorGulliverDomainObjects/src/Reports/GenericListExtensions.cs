/*
 * Adds a list extension that appends an item only when the list does not already contain it.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
  using System.Collections.Generic;
  using Belridor.Gulliver.CoreInfrastructure.Logging;

  [BelridorLogging]
  /// <summary>
  /// A collection of list extensions to make life more fun.
  /// </summary>
  public static class GenericListExtensions
  {
    /// <summary>
    /// Adds the specified object if the list doesn't contain that item.
    /// </summary>
    /// <typeparam name="T">The type of object to be added to the list.</typeparam>
    /// <param name="list">The list that we are going to be adding to.</param>
    /// <param name="item">The item to be added.</param>
    public static void AddIfNew<T>(this List<T> list, T item)
    {
      // Contains uses the type's default equality and scans the whole list, so filling a list of n
      // items this way costs on the order of n squared comparisons.
      if (!list.Contains(item))
      {
        list.Add(item);
      }
    }
  }
}
