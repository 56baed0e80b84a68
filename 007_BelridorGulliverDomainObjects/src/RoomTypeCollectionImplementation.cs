/*
 * Keeps a project's room types in one observable list, giving each new type a spreadsheet-column
 * label and a palette colour. Both GetRoomType overloads share the same flow: an empty or
 * localized None name always appends a fresh entry, while any other name reuses the first entry
 * with that exact name or appends a new one. New entries go through AddNewRoomType, which either
 * receives a label and colour from the caller or generates them from the types already in the
 * list. The next free label is found by stepping through A, B, …, Z, AA, AB and so on, and the
 * colour chosen is the palette entry used least.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is the implementation for the RoomTypeCollection
    /// </summary>
    public class RoomTypeCollectionImplementation : IRoomTypeCollection, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// RoomType collection for the object.
        /// </summary>
        public ObservableCollection<RoomType> RoomTypes { get; } = new ObservableCollection<RoomType>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets roomType for this object.
        /// If the roomTypeName is empty or None then add a new roomType and assign the label and associated color.
        /// If the roomTypeName is not empty or None then first checks if existing roomType is available with Name = roomTypeName.
        /// If not add the roomType to the model.
        /// </summary>
        /// <param name="roomTypeName">RoomType name</param>
        /// <returns>roomType</returns>
        public RoomType GetRoomType(string roomTypeName = null)
        {
            RoomType roomType;
            // The None text is read from the localization manager on every call, so the comparison
            // follows the current language.
            string noneString = VisualIdManager.GetManager().GetString(I18NStringKey.RES_GLOBAL_None);

            // Adds a new none roomType whenever the roomType name is not mentioned
            if (string.IsNullOrEmpty(roomTypeName) || roomTypeName == noneString)
            {
                // No lookup is done for None, so each call adds another entry named None with its
                // own label and colour.
                roomType = AddNewRoomType(noneString);
            }
            else
            {
                // Matching on Name is exact and case-sensitive, and only the first match is
                // returned when several entries share a name.
                roomType = RoomTypes.FirstOrDefault(x => x.Name == roomTypeName);
                if (roomType == null)
                {
                    roomType = AddNewRoomType(roomTypeName);
                }
            }
            return roomType;
        }

        /// <summary>
        /// Gets roomType for this object.  Meant to be used by paste and upgrade scenarios where the complete roomType
        /// is known, including the RGB (via the AreaTemplateColorInfo).
        /// If the roomTypeName is empty or None then add a new roomType.
        /// If the roomTypeName is not empty or None then first checks if existing roomType is available with Name = roomTypeName.
        /// If not, add the roomType to the model using the specified label and color info.
        /// </summary>
        /// <param name="roomTypeName">RoomType Name</param>
        /// <param name="label">New RoomType label</param>
        /// <param name="areaTemplateColorInfo">New roomType color</param>
        /// <returns>roomType</returns>
        public RoomType GetRoomType(string roomTypeName, string label, AreaTemplateColorInfo areaTemplateColorInfo)
        {
            RoomType roomType;
            string noneString = VisualIdManager.GetManager().GetString(I18NStringKey.RES_GLOBAL_None);

            if (string.IsNullOrEmpty(roomTypeName) || roomTypeName == noneString)
            {
                // The caller's label and colour are stored as given and are not checked against
                // labels already in use.
                roomType = AddNewRoomType(noneString, label, areaTemplateColorInfo);
            }
            else
            {
                roomType = RoomTypes.FirstOrDefault(x => x.Name == roomTypeName);
                if (roomType == null)
                {
                    roomType = AddNewRoomType(roomTypeName, label, areaTemplateColorInfo);
                }
            }
            return roomType;
        }

        public void Dispose()
        {
            RoomTypes.Clear();
        }
        #endregion

        #region Private

        /// <summary>
        /// Creates a new RoomType Instance.
        /// Adds the roomType to the RoomTypes collection and adds a new label
        /// Associates the template color info to the roomType.
        /// </summary>
        /// <param name="roomTypeName">RoomType name</param>
        /// <returns>roomType</returns>
        private RoomType AddNewRoomType(string roomTypeName)
        {
            // The label and the colour are both computed from the current list before the new
            // entry is appended, so the new entry never counts against itself.
            return AddNewRoomType(roomTypeName, GenerateNewLabelName(), GetNextAvailableTemplateColorInfo());
        }


        /// <summary>
        /// Creates a new RoomType instance with specified name, label, and color info.  Adds
        /// the roomType to the RoomTypes collection.
        /// </summary>
        /// <param name="roomTypeName">RoomType name</param>
        /// <param name="label">RoomType label</param>
        /// <param name="areaTemplateColorInfo">RoomType color</param>
        /// <returns>new roomType instance</returns>
        private RoomType AddNewRoomType(string roomTypeName, string label, AreaTemplateColorInfo areaTemplateColorInfo)
        {
            var roomType = new RoomType { Name = roomTypeName, Label = label, TemplateColorInfo = areaTemplateColorInfo };
            RoomTypes.Add(roomType);
            return roomType;
        }

        /// <summary>
        /// Generate a new name in excel naming style e.g. A,B,C,D, etc..
        /// </summary>
        /// <returns></returns>
        private string GenerateNewLabelName()
        {
            string newLabel = GetNextExcelColumnStyleName(string.Empty);

            // Labels are compared without regard to case, so an existing "a" blocks "A". For
            // example, if the list holds A and B, the loop tries A, then B, and returns C.
            while (RoomTypes.Any(obj => string.Compare(obj.Label, newLabel, ignoreCase: true) == 0))
            {
                newLabel = GetNextExcelColumnStyleName(newLabel);
            }
            return newLabel;

        }

        /// <summary>
        /// Generates a new template color info to be used on a new roomtype.  Uses the Color palette
        /// from which the ColorInfo objects are defined, and provides the next "free" one (or the
        /// first one, if all of the palette colors are used).
        /// </summary>
        /// <returns>ColorInfo</returns>
        private AreaTemplateColorInfo GetNextAvailableTemplateColorInfo()
        {
            // OrderBy is a stable sort, so palette entries with equal usage keep their palette
            // order. For example, with three palette colours used 1, 0 and 1 times, the second
            // colour is returned. If every colour is used equally, the first one is returned
            // again, and an empty palette yields null.
            return ModelInfoController.GetController().Instance.AreaTemplateColorInfos
                .OrderBy(info => RoomTypes.Count(item => item.TemplateColorInfo != null 
                                             && item.TemplateColorInfo.Equals(info)))
                                             .FirstOrDefault();
        }

        /// <summary>
        /// Increments the name like a base-26 counter over A–Z, with the last character changing
        /// fastest.
        /// </summary>
        private string GetNextExcelColumnStyleName(string name)
        {
            StringBuilder result = new StringBuilder(name);
            int incrementIndex = result.Length - 1;

            // Trailing Z characters roll over to A, the same way a carry works when adding to a
            // number ending in 9.
            while (incrementIndex >= 0 && result[incrementIndex] == 'Z')
            {
                result[incrementIndex] = 'A';
                incrementIndex--;
            }

            // When every character was Z, or the input was empty, a new leading A is added. For
            // example, "" becomes "A", "Z" becomes "AA", and "ZZ" becomes "AAA".
            if (incrementIndex == -1)
            {
                result.Insert(0, 'A');
            }
            else
            {
                // In the other case, only the rightmost character that is not Z moves up by one.
                // For example, "AZ" becomes "BA" and "ABZ" becomes "ACA".
                result[incrementIndex]++;
            }

            return result.ToString();
        }
        #endregion
    }
}
