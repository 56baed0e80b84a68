/*
 * Numbers 1 to 8 that identify the properties of a button group mock object. They are unique only
 * within this class, because the other mock property classes reuse the same small numbers.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System;

    public static class ButtonGroupMockObjectProperties
    {
        public const UInt32 SortOrder = 0x00000001;

        public const UInt32 Notes = 0x00000002;

        public const UInt32 ButtonGroupProgrammingType = 0x00000003;

        public const UInt32 GroupType = 0x00000004;

        public const UInt32 AllowRaiseLowerEvent = 0x00000005;

        public const UInt32 StandaloneQsTemplateButtonGroupInfoIdProcessor = 0x00000006;

        public const UInt32 ExtendedObjectID = 0x00000007;

        /// <summary>
        /// This is the only member declared Int32 rather than UInt32, though its value of 8
        /// continues the same sequence.
        /// </summary>
        public const Int32 ButtonGroupInfoID = 0x00000008;
    }
}
