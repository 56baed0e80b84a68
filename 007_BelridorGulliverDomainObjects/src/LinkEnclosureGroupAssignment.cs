/*
 * Written for the build: Enclosure's assignment-group generator adds these to an EnclosureAssignmentGroup for each
 * link of a panel device, and 033 reads the link's zones through them; the first commit declares the class nowhere.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>A link's place in an enclosure's assignment group.</summary>
    public class LinkEnclosureGroupAssignment
    {
        /// <summary>How the assignment is named.</summary>
        public enum LinkGroupAssignmentNameFormat
        {
            /// <summary>By the addresses on the link.</summary>
            AddressOnLink,
        }

        public LinkEnclosureGroupAssignment(LinkGroupAssignmentNameFormat nameFormat, Link link)
        {
            NameFormat = nameFormat;
            Link = link;
        }

        public LinkGroupAssignmentNameFormat NameFormat { get; }

        public Link Link { get; }
    }
}
