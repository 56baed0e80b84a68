/*
 * Tests a project's software licence value, treated as a set of flags, for particular licences.
 * Some checks use bit masks and accept combinations. Others compare for equality and so match only
 * a single exact value.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class RentaTiawareLicenseTypeExtensions
    {
        #region public methods
        /// <summary>
        /// True for Lights alone, Shades alone or exactly both together; any other combination,
        /// such as Lights with an extra flag, gives false.
        /// </summary>
        public static bool QuantumVueLicenseExist(this RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            switch (rentaTiawareLicenseType)
            {
                case RentaTiawareLicenseType.Lights:
                case RentaTiawareLicenseType.Shades:
                    return true;
                default:
                    return (rentaTiawareLicenseType == (RentaTiawareLicenseType.Lights | RentaTiawareLicenseType.Shades));
            }
        }

        /// <summary>
        /// A mask test: true when every bit of ObsoleteLicenses is set, whatever other flags are
        /// present; MyRoomVue and HotSOS are tested the same way.
        /// </summary>
        public static bool IsObsoleteLicensesSelected(this RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            return (rentaTiawareLicenseType & RentaTiawareLicenseType.ObsoleteLicenses) == RentaTiawareLicenseType.ObsoleteLicenses;
        }

        public static bool MyRoomVueLicenseExist(this RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            return (rentaTiawareLicenseType & RentaTiawareLicenseType.MyRoomVue) == RentaTiawareLicenseType.MyRoomVue;
        }

        public static bool HotSOSLicenseExist(this RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            return (rentaTiawareLicenseType & RentaTiawareLicenseType.HotSOS) == RentaTiawareLicenseType.HotSOS;
        }

        /// <summary>
        /// Matches by equality, so a value that combines a PMS flag with any other flag returns
        /// false.
        /// </summary>
        public static bool IsPMSLicense(this RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            switch (rentaTiawareLicenseType)
            {
                case RentaTiawareLicenseType.PMS:
                case RentaTiawareLicenseType.PMS_Infor:
                case RentaTiawareLicenseType.PMS_Protel:
                case RentaTiawareLicenseType.PMS_Hilton:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Also an equality match: only one of the three door-lock values on its own gives true.
        /// </summary>
        public static bool IsDoorLock(this RentaTiawareLicenseType rentaTiawareLicenseType)
        {
            bool isDoorLock = false;
            switch (rentaTiawareLicenseType)
            {
                case RentaTiawareLicenseType.DoorLock_KabaSaflok:
                    isDoorLock = true;
                    break;
                case RentaTiawareLicenseType.DoorLock_Salto:
                    isDoorLock = true;
                    break;
                case RentaTiawareLicenseType.DoorLock_VingCard:
                    isDoorLock = true;
                    break;
            }
            return isDoorLock;
        }
        #endregion
    }
}
