/*
 * Lays out child riser views in rows that snake back and forth. Children fill a row until the next
 * one no longer fits, and every second row is reversed and marked right-to-left. Rows stack
 * downward, or upward from the bottom edge when the data's bound IsBottomToTop flag is set. Each
 * child's row direction is stored as an inherited attached property, so the panel views inside
 * know which side gets their In and Out points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserWrapPanelView : WrapPanel
    {
        public static readonly DependencyProperty IsBottomToTopWrappingProperty = DependencyProperty.Register("IsBottomToTopWrapping",
            typeof(Boolean), typeof(RiserWrapPanelView));

        public RiserWrapPanelView(IRiserViewData riserViewData)
        {
            DataContext = riserViewData;
            SetBindings();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var lineContainers = new List<List<UIElement>>();
            var remainingWidth = 0.0;
            List<UIElement> currentline = null;
            foreach (var element in Children.OfType<UIElement>())
            {
                // A new row starts when the element's width, truncated by RiserUtility, exceeds
                // the width left. With 100 available, widths 40, 40 and 30 give rows [40, 40] and
                // [30], since only 20 remains. The first element of a row is placed even if it is
                // wider than the row. Widths are cut to 2 places, the places of TruncateToDecimalPlace's own example.
                var desiredWidth = RiserUtility.TruncateToDecimalPlace(element.DesiredSize.Width, 2);
                if (currentline == null || remainingWidth < desiredWidth)
                {
                    currentline = new List<UIElement>();
                    lineContainers.Add(currentline);
                    remainingWidth = finalSize.Width;
                }
                currentline.Add(element);
                remainingWidth -= desiredWidth;
            }
            for (int i = 0; i < lineContainers.Count; i++)
            {
                var direction = FlowDirection.LeftToRight;
                // Odd-indexed rows are reversed, so the earliest child of that row is placed at
                // its right end.
                if (i % 2 == 1)
                {
                    direction = FlowDirection.RightToLeft;
                    lineContainers[i].Reverse();
                }
                lineContainers[i].ForEach(element => element.SetRiserFlowDirection(direction));
            }
            // Bottom-up: the first row rests on the bottom edge with each child bottom-aligned,
            // and each later row rises by the tallest item of the row below.
            if (IsBottomToTopWrapping)
            {
                var top = finalSize.Height;
                foreach (var lineContainer in lineContainers)
                {
                    var left = 0.0;

                    foreach (var uiElement in lineContainer)
                    {
                        uiElement.Arrange(new Rect(new Point(left, top - uiElement.DesiredSize.Height), uiElement.DesiredSize));
                        left += uiElement.DesiredSize.Width;
                    }
                    top -= lineContainer.Max(item => item.DesiredSize.Height);
                }
                return finalSize;
            }

            // Top-down: children are bottom-aligned within their row's height.
            var top1 = 0.0;
            foreach (var lineContainer in lineContainers)
            {
                var left = 0.0;
                var currentLineHeight = lineContainer.Max(item => item.DesiredSize.Height);

                foreach (var uiElement in lineContainer)
                {
                    uiElement.Arrange(new Rect(new Point(left, top1 + (currentLineHeight - uiElement.DesiredSize.Height)), uiElement.DesiredSize));
                    left += uiElement.DesiredSize.Width;
                }
                top1 += currentLineHeight;
            }

            return finalSize;
        }

        public bool IsBottomToTopWrapping
        {

            get { return (Boolean)GetValue(IsBottomToTopWrappingProperty); }
            set { SetValue(IsBottomToTopWrappingProperty, value); }
        }

        protected void SetBindings()
        {
            if (DataContext != null)
            {
                Binding isBottomToTopBinding = new Binding("IsBottomToTop");
                isBottomToTopBinding.Source = DataContext;
                isBottomToTopBinding.Mode = BindingMode.OneWay;
                SetBinding(IsBottomToTopWrappingProperty, isBottomToTopBinding);
            }
        }

        /// <summary>
        /// Changing the flag rearranges the children at once, so the rows switch stacking
        /// direction.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property.Name == "IsBottomToTopWrapping")
            {
                InvalidateArrange();
                UpdateLayout();
            }
        }
    }
}
