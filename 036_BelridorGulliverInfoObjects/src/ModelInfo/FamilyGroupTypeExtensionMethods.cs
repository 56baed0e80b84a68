/*
 * Predicates on FamilyGroupType for MyRoom, international-keypad and table-top groups. The MyRoom
 * test relies on the numeric order of the enum values rather than on a fixed list.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Familygroup  Extension Methods
    /// </summary>
    public static class FamilyGroupTypeExtensionMethods
    {
        /// <summary>
        /// Determines if a family group is a MyRoom device
        /// </summary>
        public static bool IsMyRoomDevice(this FamilyGroupType familyGroupType)
        {
            bool isMyRoomDevice = false;
            // Two inclusive ranges are checked. Any group whose value lies between
            // MyRoomFeedThrough and MyRoomLV16, or between MyRoomPalladiom and
            // MyRoomPalladiomSquare, counts as MyRoom, so reordering or inserting enum members
            // changes the answer.
            if ((familyGroupType >= FamilyGroupType.MyRoomFeedThrough && familyGroupType <= FamilyGroupType.MyRoomLV16) ||
                (familyGroupType >= FamilyGroupType.MyRoomPalladiom && familyGroupType <= FamilyGroupType.MyRoomPalladiomSquare))
            {
                isMyRoomDevice = true;
            }

            return isMyRoomDevice;
        }

        /// <summary>
        /// Determines if a family group is an International Keypad
        /// </summary>
        public static bool IsInternationalKeypad(this FamilyGroupType familyGroupType)
        {
            bool isInternationalKeypad = false;
            // Includes the square Palladiom groups of both MyRoom and Quantum, but not the round
            // ones. Every other group falls through and stays false.
            switch(familyGroupType)
            {
              case FamilyGroupType.InternationalSeetouch:
              case FamilyGroupType.MyRoomPalladiomSquare:
              case FamilyGroupType.QuantumPalladiomSquare:
                  {
                      isInternationalKeypad = true;
                      break;
                  }
            }

            return isInternationalKeypad;
        }
        /// <summary>
        /// Determines if a family group is a Table Top device.
        /// </summary>
        public static bool IsTableTop(this FamilyGroupType familyGroupType)
        {
            // Only the plain table-top group and the Pico hospitality table-top group match.
            return (familyGroupType == FamilyGroupType.TableTop || familyGroupType == FamilyGroupType.PicoHospitalityTableTop);
        } 
    }
}
