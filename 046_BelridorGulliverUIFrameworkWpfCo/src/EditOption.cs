/*
 * Edit commands as powers of two; 6 means Copy plus Paste.
 */
using System;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	[Flags]
	public enum EditOption
	{
		None = 0,
		Cut = 1,
		Copy = 2,
		Paste = 4,
		PasteSpecial = 8,
		Duplicate = 16,
		// members named by 047, written here; numbers not in the first commit
		Delete = 0x20,
		DeleteRow = 0x40,
		Select = 0x100
	}
}
