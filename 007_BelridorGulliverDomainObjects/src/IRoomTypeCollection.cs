using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This Interface is for getting roomtype
    /// </summary>
    public interface IRoomTypeCollection : IDisposable
    {
        /// <summary>
        /// Allows to get Collection of roomtypes
        /// </summary>
        ObservableCollection<RoomType> RoomTypes { get; }

        /// <summary>
        /// Allows to get RoomType in RoomTypes
        /// </summary>
        /// <param name="roomTypeName">RoomType</param>
        /// <returns>RoomType</returns>
        RoomType GetRoomType(string roomTypeName = null);

        /// <summary>
        /// Load rooms with color metadata
        /// </summary>
        RoomType GetRoomType(string roomTypeName, string label, AreaTemplateColorInfo areaTemplateColorInfo);
    }
}
