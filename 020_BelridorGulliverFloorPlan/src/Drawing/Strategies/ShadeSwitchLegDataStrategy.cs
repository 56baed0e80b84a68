/*
 * Strategy data for a shade switch leg. It supplies the name and colour of the shade fixture
 * assigned to the leg and decides whether an unassigned icon is drawn. The fixture is kept in the
 * shared ShadeParameters and refreshed from the leg whenever it is read through ShadeFixture.
 */
using System.Linq;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.FloorPlan.Drawing.Strategies
{
    public class ShadeSwitchLegDataStrategy : DrawingStrategyDataBase
    {
        ShadeParameters shadeParameter;

        public ShadeSwitchLegDataStrategy(ShadeParameters shadeParameter, DrawingType drawingType) 
            : base(drawingType)
        {
            this.shadeParameter = shadeParameter;
           
        }

        ShadeFixture ShadeFixture
        {
            get
            {
                // While the parent is a live shade switch leg, the first assigned fixture replaces
                // the stored one, becoming null if it is not a ShadeFixture; the leg's
                // AssignedFixture must then have at least one entry. Otherwise the stored value is
                // returned.
                var graphicalShadeSwitchLeg = this.ParentGraphicalItem as GraphicalShadeSwitchLeg;

                if (graphicalShadeSwitchLeg != null && !graphicalShadeSwitchLeg.IsDeleted)
                {
                    shadeParameter.ShadeFixture = graphicalShadeSwitchLeg.AssociatedDomainObject.AssignedFixture[0] as ShadeFixture;
                }

                return shadeParameter.ShadeFixture;
            }
        }
        
        public string ShadeFixtureName
        {
            get
            {
                // Empty unless the stored fixture exists and is user-defined.
                var shadeFixture = this.ShadeFixture;
                return (shadeFixture != null && shadeFixture.IsUserDefined) ? 
                            shadeFixture.Name : string.Empty;
            }
        }

        public Color ShadeFixtureColor
        {
            get
            {
                return FloorPlanUtilities.GetShadeColor(this.ShadeFixture);
            }
        }

        /// <summary>
        /// Applies only to products without the advanced canvas features: returns true when the
        /// parent leg has at least one connection type and the base check says the icon is needed.
        /// </summary>
        public bool IsUnassignedIconNeeded()
        {
            if (!GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                var graphicalShadeSwitchLeg = this.ParentGraphicalItem as GraphicalShadeSwitchLeg;

                if (graphicalShadeSwitchLeg != null)
                {
                    var links = graphicalShadeSwitchLeg.ConnectionInfo.ConnectableConnectionTypes;
                    return links.Any() && !this.DoNotNeedUnassignedIcon();
                }
            }

            return false;
        }
    }
}
