/*
 * Chooses the RF channel for the next Modulas-based accessory and reports whether it was picked by
 * rule or at random. Subclasses supply the candidate channel list, whether any link already has a
 * channel, and the index of the last one used. Once any channel is assigned, the choice steps
 * round-robin through the candidates. Otherwise it comes from the room and floor names given by
 * the PlaceFloorsAndRoomsInfoProvider, mapped through a letter table chosen by candidate count.
 * When the room name has no number, the channel is picked at random.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.TelsaTra.Dto;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Return the next channel for the modulas based accessories.
    /// </summary>
    [BelridorLogging]
    public abstract class ModulasBaseChannelProviderBase
    {
        #region [Private Members]

        /// <summary>
        /// Set once in the constructor and read only on the path where no channel has been assigned
        /// yet.
        /// </summary>
        private PlaceFloorsAndRoomsInfoProvider provider;

        #endregion

        #region [Abstract Methods]

        /// <summary>
        /// Gets the default channel infos.
        /// </summary>
        protected abstract IEnumerable<ChannelInfo> GetDefaultChannelInfos();

        /// <summary>
        /// Determines whether any channel is assigned.
        /// </summary>
        protected abstract bool IsAnyRFChannelAssigned();

        /// <summary>
        /// Gets the index of the last channel used.
        /// </summary>
        protected abstract int GetLastChannelUsedIndex();

        #endregion

        #region [Constructor]

        /// <summary>
        /// ModulasBaseChannelProviderBase constructor.
        /// </summary>
        /// <param name="areaSummaryProvider"></param>
        protected ModulasBaseChannelProviderBase(PlaceFloorsAndRoomsInfoProvider areaSummaryProvider)
        {
            provider = areaSummaryProvider;
        }

        #endregion

        #region [Public Methods]

        /// <summary>
        /// Gets the next channel info.
        /// </summary>
        /// <returns>
        /// The RF channel info.
        /// </returns>
        public (ChannelInfo, DefaultChannelAssignmentType) GetNextChannelInfo()
        {
            var channelInfos = GetDefaultChannelInfos();

            int numberOfChannels = channelInfos.Count();
            bool isRandomChannelAssigned = false;

            // An empty candidate list is an error, not a null result.
            if (numberOfChannels == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IDS_ErrorMsg_ChannelInfoNotFound);
            }

            int newIndex;

            if (this.IsAnyRFChannelAssigned())
            {
                // Steps one past the last used channel and wraps. With 4 candidates and last index
                // 3 the result is (3 + 1) % 4 = 0, and a last index of -1 also gives 0.
                newIndex = (this.GetLastChannelUsedIndex() + 1) % numberOfChannels;
            }
            else
            {
                // area and floor feed the name checks; areas is used only by the floor-position
                // path.
                var (area, floor, areas) = this.provider.GetAreaAndFloorInfo();

                var roomNameHasNumericValue = PlaceFloorsAndRoomsInfoProvider.HasNumericValue(area.Name);
                var floorNameHasNumericValue = PlaceFloorsAndRoomsInfoProvider.HasNumericValue(floor.Name);

                (int Index, bool IsRandomChannelAssigned) = (roomNameHasNumericValue, floorNameHasNumericValue) switch
                {
                    (true, true) => (GetDefaultChannelIndex(area.Name, floor.Name, numberOfChannels), false), //sequence algo based on both area names,
                    (true, false) => GetDefaultChannelBasedForFloorSortOrder(area, floor, areas, numberOfChannels), //floor sort-order & alphabetical sequence algo
                    _ => (GetRandomChannelIndex(numberOfChannels), true) //full random as area nammes contains alphanumeric names
                };

                // A numeric room name with a numeric floor name uses both numbers. A numeric room
                // name alone uses the floor's position in areas. A non-numeric room name falls
                // back to a random index.
                newIndex = Index;
                isRandomChannelAssigned = IsRandomChannelAssigned;
            }


            // The flag only separates random picks from every other choice, round-robin ones
            // included.
            DefaultChannelAssignmentType channelAssignmentAlgo = isRandomChannelAssigned
                ? DefaultChannelAssignmentType.RandomChannelAssignment
                : DefaultChannelAssignmentType.ModulasBaseChannelAssignment;

            Log.LogInformation("GetNextChannelInfo Channel: {Channel} and DefaultChannelAssignmentType: {channelAssignmentAlgo}"
                , channelInfos.ElementAt(newIndex).Channel
                , channelAssignmentAlgo);

            return (channelInfos.ElementAt(newIndex), channelAssignmentAlgo);
        }

        /// <summary>
        /// Gets the next channel info for modulus RF control.
        /// </summary>
        /// <param name="link">link.</param>
        /// <returns>RF Channel Info</returns>
        public (ChannelInfo, DefaultChannelAssignmentType) GetNextChannelInfoForLink(Link link)
        {
            return GetNextChannelInfo();
        }

        #endregion

        #region [Private Methods]

        /// <summary>
        /// Gets the next channel info based on the sort order of the floor
        /// </summary>
        /// <param name="room">room</param>
        /// <param name="floor">floor</param>
        /// <param name="areas">areas</param>
        /// <param name="numberOfChannels"></param>
        /// <returns>index</returns>
        private (int Index, bool IsRandomChannelAssigned) GetDefaultChannelBasedForFloorSortOrder(AreaSummaryDTO room, AreaSummaryDTO floor, IEnumerable<AreaSummaryDTO> areas, int numberOfChannels)
        {
            // The index is the floor's position in the whole areas list, counting every entry
            // before it. Only a top-level entry (no Parent) with the floor's Id matches.
            int floorIndex = areas
                .ToList()
                .FindIndex(area => (area.Parent == null) && (area.Id == floor.Id));
            Log.LogInformation("SortOrder for floorId {FloorId} is: {SortOrder}", floor.Id, floorIndex);
            // A floor missing from areas gets a random channel and is reported as random.
            if (floorIndex == -1)
            {
                return (GetRandomChannelIndex(numberOfChannels), true);
            }

            // The position is passed as text in place of a floor name, so a floor at position 2 is
            // treated like a floor named 2.
            return (GetDefaultChannelIndex(room.Name, floorIndex.ToString(), numberOfChannels), false);
        }

        /// <summary>
        /// Gets the next channel info based on new sequence algorithm
        /// </summary>
        /// <param name="roomName">roomName</param>
        /// <param name="floorName">floorName</param>
        /// <param name="numberOfChannels">numberOfChannels</param>
        /// <returns>index</returns>
        private int GetDefaultChannelIndex(string roomName, string floorName, int numberOfChannels)
        {
            // The table is chosen by candidate count, and any count other than 4, 6 or 15 throws
            // below.
            ISequenceProvider? sequenceProvider = numberOfChannels switch
            {
                4 => new FourChannelSequenceProvider(),
                6 => new SixChannelSequenceProvider(),
                15 => new FifteenChannelSequenceProvider(),
                _ => null
            };

            if (sequenceProvider == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IDS_ErrorMsg_ChannelInfoNotFound);
            }

            string[] sequences = sequenceProvider.GetSequence();
            int numericValueFromOfRoomName = PlaceFloorsAndRoomsInfoProvider.GetNumericValueFromName(roomName);
            int numericValueFromOfFloorName = PlaceFloorsAndRoomsInfoProvider.GetNumericValueFromName(floorName);

            // Example with 4 channels: if the floor name yields 5 and the room name yields 203,
            // the row is 5 % 4 = 1 ("bacdabdc") and the position is (203 % 100) % 8 = 3. The
            // symbol is then 'd' and the index is 3.
            int sequenceIndex = numericValueFromOfFloorName % sequences.Length;
            // Only the last two digits of the room number count before wrapping to the row length,
            // so rooms 105 and 5 get the same position.
            int positionInSequence = (numericValueFromOfRoomName % 100) % sequences[0].Length;

            char sequenceSymbol = sequences[sequenceIndex][positionInSequence];

            // 'a' maps to index 0, and each table uses only letters below its channel count, which
            // keeps the index in range.
            int index = sequenceSymbol - 'a';
            Log.LogInformation(
                "GetDefaultChannelIndex via new sequence algorithm | Floor: {FloorNumberSum}, Room: {RoomNumberSum}, Sequence: {SequenceIndex}, Position: {PositionInSequence}, Symbol: {ChannelSymbol}, Channel Index: {ChannelIndex}",
                numericValueFromOfFloorName,
                numericValueFromOfRoomName,
                sequenceIndex,
                positionInSequence,
                sequenceSymbol,
                index);
            return index;
        }

        /// <summary>
        /// Gets the next channel info based on random channel index.
        /// </summary>
        /// <param name="numberOfChannels"></param>
        /// <returns>index</returns>
        private int GetRandomChannelIndex(int numberOfChannels)
        {
            Log.LogInformation("GetRandomChannelIndex");
            // The upper bound is exclusive, so the result runs from 0 to numberOfChannels - 1.
            return Random.Shared.Next(0, numberOfChannels);
        }

        #endregion
        #region [Properties]

        private static ILogger<ModulasBaseChannelProviderBase> Log => BelridorLogging<ModulasBaseChannelProviderBase>.Log;

        #endregion
    }
}
