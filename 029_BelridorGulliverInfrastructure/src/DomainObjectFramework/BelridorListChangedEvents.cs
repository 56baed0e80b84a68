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
      ListItemAdded,
      ListItemRemoved,
      ListItemMoved,
      ExistingItemLoaded,
      NewItemCreated,
      ItemDeleted,
      MovedDown,
      ObjectAdded,
      ObjectDeleted,
      ListReset,
      Add,
      Insert,
      Remove,
      InsertedAtZeroIndex,
      MoveUp
   }
}
