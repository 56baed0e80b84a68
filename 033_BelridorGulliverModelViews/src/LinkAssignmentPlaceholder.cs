/*
 * Holds a zone configuration type together with the link currently assigned to it, and raises
 * change notifications only when either value actually changes.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.ModelViews
{
	public class LinkAssignmentPlaceholder : ModelViewBase
	{
		private ZoneConfigurationTypes zoneConfigurationType;
		private LinkNodeModelView assignedLink;

		public LinkAssignmentPlaceholder(ZoneConfigurationTypes zoneConfigurationType)
		{
			InitializeMyself();
			// The field is set directly after InitializeMyself, so no change event is raised for
			// the initial type.
			this.zoneConfigurationType = zoneConfigurationType;
		}

		public LinkNodeModelView AssignedLink
		{
			get
			{
				return this.assignedLink;
			}

			set
			{
				// Compared by reference, so reassigning the same link instance raises nothing;
				// assigning null clears the assignment.
				if (!ReferenceEquals(this.assignedLink, value))
				{
					this.assignedLink = value;
					this.OnPropertyChanged(nameof(this.AssignedLink));
				}
			}
		}

		public ZoneConfigurationTypes ZoneConfigurationType
		{
			get
			{
				return this.zoneConfigurationType;
			}

			set
			{
				if (this.zoneConfigurationType != value)
				{
					this.zoneConfigurationType = value;
					this.OnPropertyChanged(nameof(this.ZoneConfigurationType));
				}
			}
		}
	}
}
