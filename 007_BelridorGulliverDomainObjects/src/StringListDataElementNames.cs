/*
 * Written for the build: VariableState and VenetianBlindLoadTypeProperties name their database columns and
 * properties through this table, which the first commit declares nowhere. Each value is the member's own name.
 * Only the members that the callers name are listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Every member is a public const string, so the compiler copies its value into each caller, in
    /// this assembly or another, and a caller built elsewhere keeps the old string until it is
    /// rebuilt. No member takes part in any logic here, and renaming a member without touching its
    /// string leaves the stored name the same.
    /// </summary>
    public static class StringListDataElementNames
    {
        public const string AssociatedConditionalStates = "AssociatedConditionalStates";
        public const string ClosureType = "ClosureType";
        public const string ContactClosureOutputType = "ContactClosureOutputType";
        public const string CurrentSpeed = "CurrentSpeed";
        /// <summary>
        /// From here on, many names come in pairs: a plain one and one ending in _PROCESSOR, such
        /// as CurrentSpeed and CurrentSpeed_PROCESSOR. The two are separate strings, so editing one
        /// leaves its partner unchanged.
        /// </summary>
        public const string CurrentSpeed_PROCESSOR = "CurrentSpeed_PROCESSOR";
        /// <summary>
        /// DatabaseRevision, DesignRevision, Id, Name, ObjectType, ParentType, SortOrder and
        /// WhereUsedId hold the same strings as the like-named members of SerializerPropertyNames
        /// and SqliteColumnName. Each table keeps its own copy, so a change made in one reaches
        /// none of the others.
        /// </summary>
        public const string DatabaseRevision = "DatabaseRevision";
        public const string DefaultPulseTime = "DefaultPulseTime";
        public const string DefaultSpeed = "DefaultSpeed";
        public const string DefaultSpeed_PROCESSOR = "DefaultSpeed_PROCESSOR";
        public const string DesignRevision = "DesignRevision";
        public const string DrawSide = "DrawSide";
        public const string DriveType = "DriveType";
        public const string DriveType_PROCESSOR = "DriveType_PROCESSOR";
        /// <summary>
        /// Fabric_PROCESSOR stands alone, since there is no plain Fabric member, while
        /// FabricThickness below has both forms.
        /// </summary>
        public const string Fabric_PROCESSOR = "Fabric_PROCESSOR";
        public const string FabricThickness = "FabricThickness";
        public const string FabricThickness_PROCESSOR = "FabricThickness_PROCESSOR";
        /// <summary>
        /// The four Fqs names have no _PROCESSOR form, while the VenetianBlindTilt names further
        /// down, which share their endings, have both forms.
        /// </summary>
        public const string FqsVenetianBlindTiltJogDistance = "FqsVenetianBlindTiltJogDistance";
        public const string FqsVenetianBlindTiltJogTime = "FqsVenetianBlindTiltJogTime";
        public const string FqsVenetianBlindTiltSize = "FqsVenetianBlindTiltSize";
        public const string FqsVenetianBlindTiltSpeed = "FqsVenetianBlindTiltSpeed";
        public const string HardStart = "HardStart";
        public const string Id = "Id";
        public const string InterlockDelay = "InterlockDelay";
        public const string JogTime = "JogTime";
        public const string JogToLatchTime = "JogToLatchTime";
        public const string JogTypeDistance = "JogTypeDistance";
        public const string JogTypeDistance_PROCESSOR = "JogTypeDistance_PROCESSOR";
        public const string MountType = "MountType";
        public const string MountType_PROCESSOR = "MountType_PROCESSOR";
        public const string Name = "Name";
        public const string NeedsTransfer = "NeedsTransfer";
        public const string NormalState = "NormalState";
        public const string ObjectType = "ObjectType";
        public const string OtherShadeDetails = "OtherShadeDetails";
        public const string OtherShadeDetails_PROCESSOR = "OtherShadeDetails_PROCESSOR";
        /// <summary>
        /// ParentId ends in a lower-case d, as in SerializerPropertyNames, while SpParameterNames
        /// spells it ParentID. Under an ordinal, case-sensitive comparison these are two different
        /// names.
        /// </summary>
        public const string ParentId = "ParentId";
        public const string ParentType = "ParentType";
        public const string PowerType = "PowerType";
        public const string SensorModeId = "SensorModeId";
        public const string SensorModes = "SensorModes";
        public const string ShadeCommunicationType = "ShadeCommunicationType";
        public const string ShadeCommunicationType_PROCESSOR = "ShadeCommunicationType_PROCESSOR";
        public const string ShadeJogDistance = "ShadeJogDistance";
        public const string ShadeJogDistance_PROCESSOR = "ShadeJogDistance_PROCESSOR";
        public const string ShadeJogTime = "ShadeJogTime";
        public const string ShadeJogTime_PROCESSOR = "ShadeJogTime_PROCESSOR";
        public const string ShadeSize = "ShadeSize";
        public const string ShadeSize_PROCESSOR = "ShadeSize_PROCESSOR";
        public const string ShadeType = "ShadeType";
        public const string ShadeType_PROCESSOR = "ShadeType_PROCESSOR";
        /// <summary>
        /// ShadeType_Processor differs from ShadeType_PROCESSOR above only in letter case, so the
        /// two strings are equal under a case-insensitive comparison and distinct under an ordinal
        /// one.
        /// </summary>
        public const string ShadeType_Processor = "ShadeType_Processor";
        public const string SideChannels = "SideChannels";
        public const string SideChannels_PROCESSOR = "SideChannels_PROCESSOR";
        public const string SortOrder = "SortOrder";
        public const string TimeToOff = "TimeToOff";
        public const string TopTreatment = "TopTreatment";
        public const string TopTreatment_PROCESSOR = "TopTreatment_PROCESSOR";
        public const string TubeRadius = "TubeRadius";
        public const string TubeRadius_PROCESSOR = "TubeRadius_PROCESSOR";
        public const string VenetianBlindTiltJogDistance = "VenetianBlindTiltJogDistance";
        public const string VenetianBlindTiltJogDistance_PROCESSOR = "VenetianBlindTiltJogDistance_PROCESSOR";
        public const string VenetianBlindTiltJogTime = "VenetianBlindTiltJogTime";
        public const string VenetianBlindTiltJogTime_PROCESSOR = "VenetianBlindTiltJogTime_PROCESSOR";
        public const string VenetianBlindTiltSize = "VenetianBlindTiltSize";
        public const string VenetianBlindTiltSize_PROCESSOR = "VenetianBlindTiltSize_PROCESSOR";
        public const string VenetianBlindTiltSpeed = "VenetianBlindTiltSpeed";
        public const string VenetianBlindTiltSpeed_PROCESSOR = "VenetianBlindTiltSpeed_PROCESSOR";
        public const string WhereUsedId = "WhereUsedId";
        public const string WindowCount = "WindowCount";
        public const string WindowCount_PROCESSOR = "WindowCount_PROCESSOR";
        public const string WindowHeight = "WindowHeight";
        public const string WindowHeight_PROCESSOR = "WindowHeight_PROCESSOR";
        public const string WindowWidth = "WindowWidth";
        public const string WindowWidth_PROCESSOR = "WindowWidth_PROCESSOR";
    }
}
