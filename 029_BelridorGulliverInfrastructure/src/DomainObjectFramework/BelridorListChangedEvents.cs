/*
 * Declares the handler signature for list-change events and the kinds of change reported: add,
 * remove, move or reset.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
   public delegate void BelridorListChangedEventHandler(object sender, BelridorListChangedEventArgs e);

   public enum BelridorListChangedType
   {
      ItemAdded,
      ItemRemoved,
      ItemMoved,
      Reset,
      // members named by 007, written here; numbers not in the first commit
      ExistingItemLoaded,
      NewItemCreated,
      ItemDeleted,
      ObjectDeleted,
      Add,
      Insert,
      Remove,
      InsertedAtZeroIndex,
      MoveUp
   }
}
