/*
 * Builds the point lists that a natural show graph draws, keyed by axis: colour temperature and
 * intensity curves shaped by the show's basic steps, and markers for the four ramp step times. A
 * caller picks an axis type and a curve guide through PopulateStepsPointsForAxis. That method
 * replaces AxisPoints with a fresh dictionary, which raises PropertyChanged for any bound graph.
 * The colour and intensity lists both come from GetBasicStepPoints, each with its own minimum,
 * maximum and mid-step scale. A null guide yields empty lists rather than an error.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NaturalShowGraphDataProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for AxisPoints; each populate call swaps in a whole new dictionary rather
        /// than editing this one.
        /// </summary>
        private Dictionary<NaturalShowGraphAxisType, IList<System.Windows.Point>> axisPoints;
        public event PropertyChangedEventHandler PropertyChanged;

        public Dictionary<NaturalShowGraphAxisType, IList<System.Windows.Point>> AxisPoints
        {
            get
            {
                return axisPoints;
            }
            set
            {
                // Compares references only, so a newly built dictionary always notifies, even when
                // its points equal the old ones.
                if (axisPoints != value)
                {
                    axisPoints = value;
                    NotifyPropertyChanged("AxisPoints");
                }
            }
        }

        /// <summary>
        /// Color and Intensity each produce a one-entry dictionary; ColorAndIntensity produces
        /// three entries, adding the ramp time markers. Any other axis value matches no case and
        /// leaves AxisPoints as it was. A null guide gives every entry an empty list.
        /// </summary>
        internal void PopulateStepsPointsForAxis(NaturalShowGraphAxisType naturalShowGraphAxisTypes,
                                                 NaturalShowCurveGuideModelView selectedNaturalShowCurveGuide)
        {
            switch (naturalShowGraphAxisTypes)
            {
                case NaturalShowGraphAxisType.Color:
                    AxisPoints =
                        new Dictionary<NaturalShowGraphAxisType, IList<System.Windows.Point>>
                        {
                            {
                                NaturalShowGraphAxisType.Color,
                                GetColorPoints(selectedNaturalShowCurveGuide)
                            }
                        };
                    break;
                case NaturalShowGraphAxisType.Intensity:
                    AxisPoints =
                        new Dictionary<NaturalShowGraphAxisType, IList<System.Windows.Point>>
                        {
                            {
                                NaturalShowGraphAxisType.Intensity,
                                GetIntensityPoints(selectedNaturalShowCurveGuide)
                            }
                        };
                    break;
                case NaturalShowGraphAxisType.ColorAndIntensity:
                    AxisPoints =
                        new Dictionary<NaturalShowGraphAxisType, IList<System.Windows.Point>>
                        {
                            {
                                NaturalShowGraphAxisType.Intensity,
                                GetIntensityPoints(selectedNaturalShowCurveGuide)
                            },
                            {
                                NaturalShowGraphAxisType.Color,
                                GetColorPoints(selectedNaturalShowCurveGuide)
                            },
                            {
                                NaturalShowGraphAxisType.Time,
                                GetTimePoints(selectedNaturalShowCurveGuide)
                            }
                        };
                    break;
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // Raises the event only when a handler is attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gets the basic step points.
        /// </summary>
        /// <param name="naturalShow">The natural show.</param>
        /// <param name="minValue">The minimum value.</param>
        /// <param name="maxValue">The maximum value.</param>
        /// <param name="scale">The scale.</param>
        private List<System.Windows.Point> GetBasicStepPoints(NaturalShowModelView naturalShow, double minValue,
            double maxValue, double scale)
        {
            List<System.Windows.Point> axisPoints = new List<System.Windows.Point>();
            // Y value used for Step2 and Step5, computed by a shared domain helper from the range
            // and the configured scale.
            double midYValue = DomainObjects.DomainObjectUtilities.GetNaturalShowMidStepTime(minValue, maxValue, scale);

            // Every curve starts at x = 0 on the minimum, whatever the first step's time.
            axisPoints.Add(new System.Windows.Point(
                    0,
                    minValue));

            // Steps are walked in StepNumber order, so x values follow that order rather than
            // being sorted by time. Example with min 2700, max 6500 and steps 1 to 6 at 360, 420,
            // 480, 1080, 1140 and 1200: (0,2700), (360,2700), (420,mid), (480,6500), (1080,6500),
            // (1140,mid), (1200,2700), (1440,2700).
            naturalShow.NaturalShowStepModelViewCollection.OrderBy(step => step.StepNumber).ForEach(step =>
            {
                // A step whose basic step number is none of Step1 to Step6 adds no point.
                switch (step.BasicNaturalShowStepNumber)
                {
                    case DomainObjects.BasicNaturalShowStepNumber.Step1:
                    case DomainObjects.BasicNaturalShowStepNumber.Step6:
                        axisPoints.Add(new System.Windows.Point(step.TimeInMinutes, minValue));
                        break;
                    case DomainObjects.BasicNaturalShowStepNumber.Step2:
                    case DomainObjects.BasicNaturalShowStepNumber.Step5:
                        axisPoints.Add(new System.Windows.Point(step.TimeInMinutes, midYValue));
                        break;
                    case DomainObjects.BasicNaturalShowStepNumber.Step3:
                    case DomainObjects.BasicNaturalShowStepNumber.Step4:
                        axisPoints.Add(new System.Windows.Point(step.TimeInMinutes, maxValue));
                        break;
                }
            });

            // The curve always closes at x = 1440 back on the minimum, mirroring the start point.
            axisPoints.Add(new System.Windows.Point(
                    1440,
                    minValue));

            return axisPoints;
        }

        /// <summary>
        /// Marks ramp-up start, ramp-up stop, ramp-down start and ramp-down stop, in that order,
        /// all at y = 0. Only the ColorAndIntensity mode requests these, and a null guide gives an
        /// empty list.
        /// </summary>
        private List<System.Windows.Point> GetTimePoints(NaturalShowCurveGuideModelView naturalShowCurveGuide)
        {
            List<System.Windows.Point> axisPoints = new List<System.Windows.Point>();
            if (naturalShowCurveGuide != null)
            {
                axisPoints.Add(new System.Windows.Point(naturalShowCurveGuide.ParentNaturalShow.RampUpStartStep.TimeInMinutes, 0));
                axisPoints.Add(new System.Windows.Point(naturalShowCurveGuide.ParentNaturalShow.RampUpStopStep.TimeInMinutes, 0));
                axisPoints.Add(new System.Windows.Point(naturalShowCurveGuide.ParentNaturalShow.RampDownStartStep.TimeInMinutes, 0));
                axisPoints.Add(new System.Windows.Point(naturalShowCurveGuide.ParentNaturalShow.RampDownStopStep.TimeInMinutes, 0));
            }

            return axisPoints;
        }

        /// <summary>
        /// The colour curve spans the guide's MinCCT to MaxCCT, with its mid step placed by the
        /// configured CCT scale.
        /// </summary>
        private List<System.Windows.Point> GetColorPoints(NaturalShowCurveGuideModelView naturalShowCurveGuide)
        {
            List<System.Windows.Point> axisPoints = new List<System.Windows.Point>();
            if (naturalShowCurveGuide != null)
            {
                axisPoints = GetBasicStepPoints(naturalShowCurveGuide.ParentNaturalShow,
                    naturalShowCurveGuide.MinCCT,
                    naturalShowCurveGuide.MaxCCT,
                    GulliverConfiguration.Instance.CCTScaleForBasicNaturalShowMidStep);
            }

            return axisPoints;
        }

        /// <summary>
        /// The intensity curve spans MinIntensity to MaxIntensity, read through .Value, so both
        /// must hold values whenever the parent show affects intensity.
        /// </summary>
        private List<System.Windows.Point> GetIntensityPoints(NaturalShowCurveGuideModelView naturalShowCurveGuide)
        {
            List<System.Windows.Point> axisPoints = new List<System.Windows.Point>();
            if (naturalShowCurveGuide != null)
            {
                // A show that does not affect intensity gets an empty list, so no intensity curve
                // is drawn.
                if (naturalShowCurveGuide.ParentNaturalShow.DoesAffectIntensity)
                {
                    axisPoints = GetBasicStepPoints(naturalShowCurveGuide.ParentNaturalShow,
                        naturalShowCurveGuide.MinIntensity.Value,
                        naturalShowCurveGuide.MaxIntensity.Value,
                        GulliverConfiguration.Instance.IntensityScaleForBasicNaturalShowMidStep);
                }
            }

            return axisPoints;
        }
    }
}
