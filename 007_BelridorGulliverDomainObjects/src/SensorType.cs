/*
 * Shade kinds as flags, and a byte yes, no or mixed setting with display text. SivoiaQS |
 * OtherShades gives 3; in SideChannelTypes, Mixed is 3, which equals Yes | No numerically though
 * that enum has no Flags attribute.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    [Flags]
	public enum ShadesType
	{
		None = 0,
		SivoiaQS = 1,
        OtherShades = 2
	}

    public enum SideChannelTypes : byte
    {
        [I18NInformationAttribute(Infrastructure.I18N.ResourceConstants.IN_PROJECT_FILES_UNSPECIFIED)]
        Unspecified = 0,

        [I18NInformationAttribute(Infrastructure.I18N.ResourceConstants.YES_UPPERCASE)]
        Yes = 1,

        [I18NInformationAttribute(Infrastructure.I18N.ResourceConstants.NO_UPPERCASE)]
        No = 2,

        [I18NInformationAttribute(Infrastructure.I18N.ResourceConstants.IN_PROJECT_FILES_MIXED)]
        Mixed = 3,
        // members named by 007, written here; numbers not in the first commit
        NotApplicable = 4,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Left = 5,
        None = 6,
        Right = 7,
        // named by 047's design and programming screens, written here; numbers not in the first commit
        CurtainChannel = 8,
        Default = 9,
        Double = 10,
        Exists = 11,
        NoSideChannel = 12,
        NotExists = 13,
        NotSet = 14,
        ShadeChannel = 15,
        Single = 16
    }
}
