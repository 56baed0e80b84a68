/*
 * Declares a virtual keypad button group whose factory marks new groups as phantom keypad button
 * groups.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class PhantomButtonGroup : VirtualButtonGroup
	{
		#region Construction and Initialization

		/// <summary>
		/// Unlike the named constructor, this one leaves buttonGroupObjectType unset.
		/// </summary>
		internal PhantomButtonGroup()
		{
		}

		private PhantomButtonGroup(string name, ProjectDomainObjectBase belridorParent)
			: base(name, belridorParent)
		{
			buttonGroupObjectType = ButtonGroupObjectType.PhantomKeypadButtonGroup;
		}

		internal static PhantomButtonGroup Create(string name, ProjectDomainObjectBase belridorParent)
		{
			return new PhantomButtonGroup(name, belridorParent);
		}

		#endregion
	}
}
