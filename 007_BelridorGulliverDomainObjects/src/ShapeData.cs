/*
 * Base for all shape data: holds the shared stroke and fill styling, the rotation and a
 * back-reference to the owner, and raises PropertyChanged from most setters. Subclasses supply
 * geometry through GetLeftTopPoint, IsPointWithinShape, IsValueEqualTo, Translate and
 * GetJeoJsonCoordinates. IsPointWithin serves as a shared even-odd hit test over a corner list.
 * Clone works through the SVG converter from ShapeDataParser, turning the shape into a string and
 * back.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
	public abstract class ShapeData : IShapeData
	{
		private double lineWidth = 2;
		private Color fillColor = Colors.Transparent;
		private Color borderColor = Colors.Black;
		private double dashWidth;
		private double rotationAngle;
		private double dashOffset;
        public abstract Point? GetLeftTopPoint();

        private PenLineCap startLineCap;
		private PenLineCap endLineCap;
		/// <summary>
		/// Unlike the other properties, a HideShape change raises no PropertyChanged.
		/// </summary>
		private bool hideShape;

        ///<summary>
        ///Hide shape property
        /// </summary>
        public bool HideShape
        {
            get
            {
                return hideShape;
            }
            set
            {
                hideShape = value;
            }
        }

        ///<summary>
        ///Line width property
        /// </summary>
        public virtual double LineWidth
		{
			get
			{
				return lineWidth;
			}
			set
			{
				lineWidth = value;
				OnPropertyChanged("LineWidth");
			}
		}

		///<summary>
		///Fill color property
		/// </summary>
		public Color FillColor
		{
			get
			{
				return fillColor;
			}
			set
			{
				// The color setters notify only on an actual change, while the numeric and
				// line-cap setters notify on every assignment.
				if (fillColor != value)
				{
					fillColor = value;
					OnPropertyChanged("FillColor");
				}
			}
		}

		///<summary>
		///Border Color property
		/// </summary>
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				if (borderColor != value)
				{
					borderColor = value;
					OnPropertyChanged("BorderColor");
				}
			}
		}

		///<summary>
		///Dash Width property
		/// </summary>
		public double DashWidth
		{
			get
			{
				return dashWidth;
			}
			set
			{
				dashWidth = value;
				OnPropertyChanged("DashWidth");
			}
		}

		public double DashOffset
		{
			get
			{
				return dashOffset;
			}
			set
			{
				dashOffset = value;
				OnPropertyChanged("DashOffset");
			}
		}

		public PenLineCap StartLineCap
		{
			get
			{
				return startLineCap;
			}
			set
			{
				startLineCap = value;
				OnPropertyChanged("StartLineCap");
			}
		}

		public PenLineCap EndLineCap
		{
			get
			{
				return endLineCap;
			}
			set
			{
				endLineCap = value;
				OnPropertyChanged("EndLineCap");
			}
		}
		public virtual double RotationAngle
		{
			get
			{
				return rotationAngle;
			}
			set
			{
				// Normalises the angle before it is stored, then notifies, then tells the owning
				// graphical object that its data changed.
				rotationAngle = ValidateRotationAngle(value);
				OnPropertyChanged("RotationAngle");
				if (OwnerGraphicalObject != null)
                {
					OwnerGraphicalObject.GraphicalDataHasChanged();
				}
			}
		}

		/// <summary>
		/// Excluded from data-contract serialization, so a deserialized shape has no owner until
		/// one is assigned.
		/// </summary>
		[IgnoreDataMember]
        public IGraphicalObject OwnerGraphicalObject { get; set; }

		/// <summary>
		/// The base versions here throw NotImplementedException, so any subclass that is anchored
		/// or hit-tested must override them.
		/// </summary>
		public virtual Point GetAnchorPoint()
		{
			throw new System.NotImplementedException();
		}

		public virtual bool IsPointWithinShape(Point point)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Round-trips the shape through the SVG converter's string form to get a new object. It
		/// then sets DashOffset and DashWidth from this instance, so those two values never depend
		/// on the round trip.
		/// </summary>
		public virtual IShapeData Clone()
		{
			ShapeDataConverter shapeDataConverter = ShapeDataParser.GetShapeDataConverter(ShapeDataConverterType.SVG);
			string stringData = shapeDataConverter.ConvertToData(this);
            IShapeData shapeData =(IShapeData) shapeDataConverter.ConvertToShape(stringData);
            shapeData.DashOffset = DashOffset;
			shapeData.DashWidth = DashWidth;
			return shapeData;
		}

		public virtual bool IsValueEqualTo(object objectToCompare)
		{
			// The base is object, so this is reference identity unless a subclass overrides it.
			return base.Equals(objectToCompare);
		}

		public virtual void Translate(double deltaX, double deltaY)
		{
		}

		/// <summary>
		/// Folds the angle into the 0-to-360 range. Example: -90 becomes (-90 % 360) + 360 = 270,
		/// and 725 becomes 5; values from 0 up to 360 pass through unchanged.
		/// </summary>
		private double ValidateRotationAngle(double value)
		{
			double val = value;
			if (val < 0)
			{
				val = ((value % 360) + 360) % 360;
			}
			else if (val >= 360)
			{
				val = value % 360;
			}
			return val;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		/// <summary>
		/// Even-odd ray cast: each polygon edge that straddles the point's y and crosses to its
		/// right flips the result. The straddle test guarantees the two y values differ, so the
		/// division never divides by zero. An empty list gives false. Example: for corners (0,0),
		/// (10,0), (10,10), (0,10), the point (5,5) crosses only the right edge at x 10, so the
		/// result is true.
		/// </summary>
		protected bool IsPointWithin(IList<Point> allPoints, Point pointToVerify)
		{
			int i, j = allPoints.Count - 1;
			bool isEven = false;

			for (i = 0; i < allPoints.Count; i++)
			{
				Point pointi = allPoints[i], pointj = allPoints[j];
				if (pointi.Y > pointToVerify.Y != pointj.Y > pointToVerify.Y &&
				  pointToVerify.X < (pointj.X - pointi.X) * (pointToVerify.Y - pointi.Y) / (pointj.Y - pointi.Y) + pointi.X)
				{
					isEven = !isEven;
				}

				j = i;
			}
			return isEven;
		}

		/// <summary>
		/// Shapes with no coordinate form return null.
		/// </summary>
		public virtual object GetJeoJsonCoordinates()
		{
			return null;
		}
	}
}
