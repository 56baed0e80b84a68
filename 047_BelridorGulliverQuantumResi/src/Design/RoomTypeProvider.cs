/*
 * The room-type names the area-function screen offers: the names of the open project's room types
 * (007's RoomTypeCollection), each once, kept in step with that collection. The shell cleans it up
 * when a project closes, so the next project reads its own collection.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class RoomTypeProvider : Singleton<RoomTypeProvider>
    {
        private readonly ObservableCollection<RoomType> roomTypes;

        private RoomTypeProvider()
        {
            roomTypes = RoomTypeCollection.GetCollection().RoomTypes;
            roomTypes.CollectionChanged += OnRoomTypesChanged;
            OnRoomTypesChanged(null, null);
        }

        public ObservableCollection<string> RoomTypeNames { get; } = new ObservableCollection<string>();

        protected override void OnCleanUp()
        {
            roomTypes.CollectionChanged -= OnRoomTypesChanged;
        }

        private void OnRoomTypesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RoomTypeNames.Clear();
            foreach (string name in roomTypes.Select(roomType => roomType.Name).Distinct())
            {
                RoomTypeNames.Add(name);
            }
        }
    }
}
