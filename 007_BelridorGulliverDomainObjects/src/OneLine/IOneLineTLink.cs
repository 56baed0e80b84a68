/*
 * Contract for a T-Link: its child nodes, link and reference page numbers, and device count. Only
 * the two numbers are settable; the children and count are read-only.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
	public interface IOneLineTLink : IOneLineDevice
	{
		/// <summary>
		/// Gets the child t link nodes.
		/// </summary>
		ReadOnlyCollection<IOneLineItem> ChildTLinkNodes { get; }

		/// <summary>
		/// Gets or sets the t link number.
		/// </summary>
		int TLinkNumber { get; set; }

		/// <summary>
		/// Gets or sets the reference page number.
		/// </summary>
		int ReferencePageNumber { get; set; }

		/// <summary>
		/// Gets the device count on T-Link.
		/// </summary>
		int DeviceCountOnTLink { get; }
	}
}
