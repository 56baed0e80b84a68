/*
 * Draws a speech-bubble outline around templated content, with an optional triangular pointer on
 * one side. Once the template is applied, Render runs each time the content presenter changes size
 * and each time LeaderPosition changes. It sizes the bubble from the content's actual size plus
 * shadow, padding and pointer space, then builds a rounded-rectangle path with the pointer spliced
 * into the chosen edge. The same geometry routine draws an outer path at full size and an optional
 * inner path inset by the shadow width, so the outer path shows as a shadow band. Last, it sets a
 * margin on the content so it sits inside the body and clear of the pointer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	/// <summary>
	/// Expects a template with parts named OuterPath and ContentContainer, with InnerPath optional;
	/// without the first two, no outline is ever drawn.
	/// </summary>
	public class BubbleContentControl : ContentControl
	{
		/// <summary>
		/// Extra space above the content, added both to the bubble height and to the content's top
		/// margin; defaults to 4.
		/// </summary>
		public static readonly DependencyProperty TopPaddingProperty =
			DependencyProperty.Register("TopPadding", typeof(int), typeof(BubbleContentControl), new PropertyMetadata(4));

		/// <summary>
		/// Same as TopPadding, for the space below the content.
		/// </summary>
		public static readonly DependencyProperty BottomPaddingProperty =
			DependencyProperty.Register("BottomPadding", typeof(int), typeof(BubbleContentControl), new PropertyMetadata(4));

		/// <summary>
		/// Radius of every corner arc; each straight edge is shortened by twice this value.
		/// </summary>
		public static readonly DependencyProperty CornerRadiusProperty =
			DependencyProperty.Register("CornerRadius", typeof(int), typeof(BubbleContentControl), new PropertyMetadata(0));

		/// <summary>
		/// Depth of the pointer out from the body edge; its base spans twice this depth plus twice
		/// the shadow width of the path being drawn.
		/// </summary>
		public static readonly DependencyProperty LeaderSizeProperty =
			DependencyProperty.Register("LeaderSize", typeof(int), typeof(BubbleContentControl), new PropertyMetadata(0));

		/// <summary>
		/// Offset of the pointer base along its edge. On top and bottom edges it counts from the
		/// end of the left corner arc; on left and right edges it counts from the top of the path,
		/// with no corner radius added.
		/// </summary>
		public static readonly DependencyProperty LeaderTopProperty =
			DependencyProperty.Register("LeaderTop", typeof(int), typeof(BubbleContentControl), new PropertyMetadata(0));

		/// <summary>
		/// Only this property has a change callback, so setting it redraws at once; the other
		/// values take effect on the next Render.
		/// </summary>
		public static readonly DependencyProperty LeaderPositionProperty =
			DependencyProperty.Register("LeaderPosition", typeof(BubbleLeaderPosition), typeof(BubbleContentControl), new PropertyMetadata(OnPropertyChanged));

		/// <summary>
		/// Full-size outline whose pointer is widened by the shadow width, so it shows around the
		/// inner outline.
		/// </summary>
		private Path outerPath;
		/// <summary>
		/// Optional outline inset by SHADOW_SIZE on every side, drawn with no pointer widening.
		/// </summary>
		private Path innerPath;
		/// <summary>
		/// Presenter whose actual size drives the bubble size and whose margin Render sets.
		/// </summary>
		private ContentPresenter contentContainer;

		/// <summary>
		/// Width in pixels of the band between the outer and inner outlines.
		/// </summary>
		private const int SHADOW_SIZE = 3;

		public BubbleContentControl() : base()
		{
			this.DefaultStyleKey = typeof(BubbleContentControl);
		}

		public int TopPadding
		{
			get { return (int)GetValue(TopPaddingProperty); }
			set { SetValue(TopPaddingProperty, value); }
		}

		public int BottomPadding
		{
			get { return (int)GetValue(BottomPaddingProperty); }
			set { SetValue(BottomPaddingProperty, value); }
		}

		public int CornerRadius
		{
			get { return (int)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}

		public int LeaderSize
		{
			get { return (int)GetValue(LeaderSizeProperty); }
			set { SetValue(LeaderSizeProperty, value); }
		}

		public int LeaderTop
		{
			get { return (int)GetValue(LeaderTopProperty); }
			set { SetValue(LeaderTopProperty, value); }
		}

		public BubbleLeaderPosition LeaderPosition
		{
			get { return (BubbleLeaderPosition)GetValue(LeaderPositionProperty); }
			set { SetValue(LeaderPositionProperty, value); }
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// The as-casts leave a field null when a part is missing or of another type, which
			// Render checks before drawing.
			this.outerPath = GetTemplateChild("OuterPath") as Path;
			this.innerPath = GetTemplateChild("InnerPath") as Path;
			this.contentContainer = GetTemplateChild("ContentContainer") as ContentPresenter;
			if (this.outerPath != null && this.contentContainer != null)
			{
				// Redraws follow the content's size, not the control's, because Render derives the
				// bubble size from the content.
				this.contentContainer.SizeChanged += OnSizeChanged;
			}
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			this.Render();
		}

		private static void OnPropertyChanged(object sender, DependencyPropertyChangedEventArgs args)
		{
			(sender as BubbleContentControl).Render();
		}

		/// <summary>
		/// Returns without drawing until the template parts exist. Example with a left pointer,
		/// content 100 by 40, paddings 4 and LeaderSize 10: width = 100 + 2 + 6 + 10 = 118 and
		/// height = 40 + 2 + 6 + 4 + 4 = 56. A top pointer instead gives width 108 and height 66.
		/// </summary>
		protected void Render()
		{
			if (this.contentContainer == null || this.outerPath == null)
				return;
			double width = 0;
			double height = 0;

			// Side pointers add their depth to the width, top and bottom pointers add it to the
			// height, and None or any other value uses the plain body size.
			switch (this.LeaderPosition)
			{
				case BubbleLeaderPosition.Left:
				case BubbleLeaderPosition.Right:
					width = this.contentContainer.ActualWidth + 2 + (SHADOW_SIZE * 2) + this.LeaderSize;
					height = this.contentContainer.ActualHeight + 2 + (SHADOW_SIZE * 2) + this.TopPadding + this.BottomPadding;
					break;
				case BubbleLeaderPosition.Top:
				case BubbleLeaderPosition.Bottom:
					width = this.contentContainer.ActualWidth + 2 + (SHADOW_SIZE * 2);
					height = this.contentContainer.ActualHeight + 2 + (SHADOW_SIZE * 2) + this.TopPadding + this.BottomPadding + this.LeaderSize;
					break;
				case BubbleLeaderPosition.None:
				default:
					width = this.contentContainer.ActualWidth + 2 + (SHADOW_SIZE * 2);
					height = this.contentContainer.ActualHeight + 2 + (SHADOW_SIZE * 2) + this.TopPadding + this.BottomPadding;
					break;
			}

			// The outer path gets the whole box and passes SHADOW_SIZE, so its pointer base is six
			// pixels wider than the inner one.
			this.RenderPath(this.outerPath, 0, 0, width, height, SHADOW_SIZE);

			if (this.innerPath != null)
			{
				// With the inner path inset by 3 and shadowSize 0, both apexes fall at the same x
				// for a top pointer (CornerRadius + LeaderTop + LeaderSize + 3), so the band shows
				// evenly on both slopes.
				this.RenderPath(this.innerPath, SHADOW_SIZE, SHADOW_SIZE, width - SHADOW_SIZE, height - SHADOW_SIZE, 0);
			}

			// The margin keeps the shadow band on every side, adds the padding above and below,
			// and adds the pointer depth on the pointer side so content never sits under the
			// pointer.
			switch (this.LeaderPosition)
			{
				case BubbleLeaderPosition.None:
					this.contentContainer.Margin = new Thickness(SHADOW_SIZE, SHADOW_SIZE + this.TopPadding, SHADOW_SIZE, SHADOW_SIZE + this.BottomPadding);
					break;
				case BubbleLeaderPosition.Top:
					this.contentContainer.Margin = new Thickness(SHADOW_SIZE, SHADOW_SIZE + this.TopPadding + this.LeaderSize, SHADOW_SIZE, SHADOW_SIZE + this.BottomPadding);
					break;
				case BubbleLeaderPosition.Bottom:
					this.contentContainer.Margin = new Thickness(SHADOW_SIZE, SHADOW_SIZE + this.TopPadding, SHADOW_SIZE, SHADOW_SIZE + this.BottomPadding + this.LeaderSize);
					break;
				case BubbleLeaderPosition.Left:
					this.contentContainer.Margin = new Thickness(this.LeaderSize + SHADOW_SIZE, SHADOW_SIZE + this.TopPadding, SHADOW_SIZE, SHADOW_SIZE + this.BottomPadding);
					break;
				case BubbleLeaderPosition.Right:
					this.contentContainer.Margin = new Thickness(SHADOW_SIZE, SHADOW_SIZE + this.TopPadding, SHADOW_SIZE + this.LeaderSize, SHADOW_SIZE + this.BottomPadding);
					break;
			}

			// Only Width is assigned here; Height is left to layout.
			this.Width = width;
		}

		/// <summary>
		/// Builds one closed figure running clockwise from the top-left corner, with each corner a
		/// quarter arc of CornerRadius; IsClosed adds the last edge back to StartPoint. The pointer
		/// is three line segments inserted into one edge: the apex lies LeaderSize + shadowSize
		/// along the edge from the base start, and the base ends at 2 × LeaderSize + 2 ×
		/// shadowSize. For example, a top pointer with left 0, CornerRadius 5, LeaderTop 20,
		/// LeaderSize 10 and shadowSize 3 has its base from x 25 to x 51 and its apex at x 38.
		/// </summary>
		private void RenderPath(Path path, double left, double top, double right, double bottom, double shadowSize)
		{
			var geometry = new PathGeometry();
			var figure = new PathFigure() { IsClosed = true };
			geometry.Figures.Add(figure);

			switch (this.LeaderPosition)
			{
				case BubbleLeaderPosition.None:
					figure.StartPoint = new Point() { X = left, Y = top + this.CornerRadius };
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left + this.CornerRadius, Y = top },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right - this.CornerRadius, Y = top }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right, Y = top + this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right, Y = bottom - this.CornerRadius }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right - this.CornerRadius, Y = bottom },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius, Y = bottom }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left, Y = bottom - this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					break;
				// The body's top edge is lowered by LeaderSize so the pointer apex can touch the
				// top of the box.
				case BubbleLeaderPosition.Top:
					figure.StartPoint = new Point() { X = left, Y = top + this.CornerRadius + this.LeaderSize };
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left + this.CornerRadius, Y = top + this.LeaderSize },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius + this.LeaderTop, Y = top + this.LeaderSize }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius + this.LeaderTop + this.LeaderSize + shadowSize, Y = top }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius + this.LeaderTop + (2 * this.LeaderSize) + ((2 * shadowSize)), Y = top + this.LeaderSize }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right - this.CornerRadius, Y = top + this.LeaderSize }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right, Y = top + this.LeaderSize + this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right, Y = bottom - this.CornerRadius }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right - this.CornerRadius, Y = bottom },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius, Y = bottom }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left, Y = bottom - this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					break;
				// The body's bottom edge is raised by LeaderSize, and the pointer is drawn right
				// to left because the figure runs clockwise along the bottom.
				case BubbleLeaderPosition.Bottom:
					figure.StartPoint = new Point() { X = left, Y = top + this.CornerRadius };
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left + this.CornerRadius, Y = top },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right - this.CornerRadius, Y = top }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right, Y = top + this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right, Y = bottom - this.CornerRadius - this.LeaderSize }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right - this.CornerRadius, Y = bottom - this.LeaderSize },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					// Takes the top-pointer points in reverse order, so the base span and apex
					// match those of a top pointer with the same LeaderTop.
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius + this.LeaderTop + (2 * this.LeaderSize) + ((2 * shadowSize)), Y = bottom - this.LeaderSize }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius + this.LeaderTop + this.LeaderSize + shadowSize, Y = bottom }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius + this.LeaderTop, Y = bottom - this.LeaderSize }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius, Y = bottom - this.LeaderSize }
					});

					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left, Y = bottom - this.LeaderSize - this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					break;
				// The body's left edge is moved right by LeaderSize, and the pointer is traversed
				// bottom to top after the bottom-left arc.
				case BubbleLeaderPosition.Left:
					figure.StartPoint = new Point() { X = left + this.LeaderSize, Y = top + this.CornerRadius };
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left + this.LeaderSize + this.CornerRadius, Y = top },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right - this.CornerRadius, Y = top }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right, Y = top + this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right, Y = bottom - this.CornerRadius }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right - this.CornerRadius, Y = bottom },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.LeaderSize + this.CornerRadius, Y = bottom }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left + this.LeaderSize, Y = bottom - this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					// No segment runs up to the top-left arc; the closing edge from the pointer's
					// upper base point back to StartPoint covers that stretch.
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.LeaderSize, Y = top + this.LeaderTop + (2 * this.LeaderSize) + ((2 * shadowSize)) }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left, Y = top + this.LeaderTop + this.LeaderSize + shadowSize }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.LeaderSize, Y = top + this.LeaderTop }
					});

					break;
				// The body's right edge is moved left by LeaderSize, and the pointer runs top to
				// bottom with its apex on the right edge of the box.
				case BubbleLeaderPosition.Right:
					figure.StartPoint = new Point() { X = left, Y = top + this.CornerRadius };
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left + this.CornerRadius, Y = top },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right - this.LeaderSize - this.CornerRadius, Y = top }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right - this.LeaderSize, Y = top + this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right - this.LeaderSize, Y = top + this.LeaderTop }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right, Y = top + this.LeaderTop + this.LeaderSize + shadowSize }
					});
					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right - this.LeaderSize, Y = top + this.LeaderTop + (2 * this.LeaderSize) + ((2 * shadowSize)) }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = right - this.LeaderSize, Y = bottom - this.CornerRadius }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = right - this.LeaderSize - this.CornerRadius, Y = bottom },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					figure.Segments.Add(new LineSegment()
					{
						Point = new Point() { X = left + this.CornerRadius, Y = bottom }
					});
					figure.Segments.Add(new ArcSegment()
					{
						Point = new Point() { X = left, Y = bottom - this.CornerRadius },
						SweepDirection = SweepDirection.Clockwise,
						Size = new Size() { Width = this.CornerRadius, Height = this.CornerRadius }
					});

					break;
			}

			path.Data = geometry;
		}
	}
}
