using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// svn Drive Types
    /// </summary>
    public enum DriveType
    {
        /// <summary>
        /// Mixed
        /// </summary>
        Mixed = -1,

        /// <summary>
        /// Unspecified
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_UNSPECIFIED)]
        Unspecified = 0,

        /// <summary>
        /// Roller 20:1
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_ROLLER_20_1)]
        Roller20 = 1,

        /// <summary>
        /// Roller 64:1
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_ROLLER_64_1)]
        Roller64 = 2,

        /// <summary>
        /// Roeller 100:1
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_ROLLER_100_1)]
        Roller100 = 3,

        /// <summary>
        /// Roller 150:1
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_ROLLER_150_1)]
        Roller150 = 4,

        /// <summary>
        /// Roller 200CW
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_ROLLER_200_CW)]
        Roller200CW = 5,

        /// <summary>
        /// Roller 225
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_ROLLER_225)]
        Roller225 = 6,

        /// <summary>
        /// Roller 100T
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_ROLLER_100_T)]
        Roller100T = 7,

        /// <summary>
        /// D-105
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_D105)]
        D105 = 8,

        /// <summary>
        /// D-145
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_D145)]
        D145 = 9,

        /// <summary>
        /// D-175
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_D175)]
        D175 = 10,

        /// <summary>
        /// Venetian Drive
        /// </summary>
        [I18NInformation((int)IDS.GUILLIVER_SVN_DRIVE_TYPE_VENETIAN_DRIVE)]
        VenetianDrive = 11,
        // members named by 007, written here; numbers not in the first commit
        None = 12,
        NotApplicable = 13

        //Do not add enum values at the end
        //If required add above the last enum value
    }
}
