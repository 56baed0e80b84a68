/*
 * Shows a fixture's size as a length label tied to a GraphicalFixtureAssignment. It listens to the
 * parent's PropertyChanged so that a FixtureSize change tears down the label's child shapes and
 * adds the component to its container again. Every change of subscription goes through
 * HookParentPropertyChange, which always unsubscribes first. Disposing removes the shapes and
 * drops the subscription.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    internal class FixtureLengthShapeComponent : LengthShapeComponent<GraphicalFixtureAssignment>
    {
        public FixtureLengthShapeComponent(GraphicalFixtureAssignment graphicalDomainObject, IContainerShape containerShape) : base(graphicalDomainObject, containerShape)
        {
            if (graphicalDomainObject != null)
            {
                // A non-null parent must carry an AssociatedFixture; its FixtureSize becomes the
                // initial label length.
                Length = graphicalDomainObject.AssociatedFixture.FixtureSize;
            }
            // Subscribes to whatever parentGraphicalObject holds; when it is null nothing is
            // hooked.
            this.HookParentPropertyChange(false);
        }

        public override bool IsValid()
        {
            // With no parent the label counts as valid. Otherwise the fixture's load type must
            // pass IsOblaniaLinear and Length must not be int.MaxValue.
            return parentGraphicalObject == null || (parentGraphicalObject.AssociatedFixture.LoadType.IsOblaniaLinear() && Length != int.MaxValue);
        }

        public override ContentAlignment GetContentAlignment()
        {
            return ContentAlignment.BottomRight;
        }

        /// <summary>
        /// Update parent in the case that the parent was created after this object.
        /// </summary>
        public void SetParentGraphicalItem(GraphicalFixtureAssignment graphicalFixtureAssignment)
        {
            // Unhooks the old parent before the swap so it no longer drives this label, then hooks
            // the new one.
            this.HookParentPropertyChange(true);
            this.parentGraphicalObject = graphicalFixtureAssignment;
            if (graphicalFixtureAssignment != null)
            {
                Length = graphicalFixtureAssignment.AssociatedFixture.FixtureSize;
            }
            this.HookParentPropertyChange(false);
        }

        private void HookParentPropertyChange(bool isOnlyUnhookEventHandler)
        {
            if (parentGraphicalObject != null)
            {
                // Removing before adding means repeated calls never leave the handler subscribed
                // twice.
                this.parentGraphicalObject.PropertyChanged -= new PropertyChangedEventHandler(ParentGraphicalObject_PropertyChanged);

                if (!isOnlyUnhookEventHandler)
                {
                    this.parentGraphicalObject.PropertyChanged += new PropertyChangedEventHandler(ParentGraphicalObject_PropertyChanged);
                }
            }
        }

        private void ParentGraphicalObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FixtureSize")
            {
                GraphicalFixtureAssignment graphicalFixtureAssignment = this.parentGraphicalObject;
                if (graphicalFixtureAssignment != null)
                {
                    // The old child shapes are removed before the new length is applied, so the
                    // label is rebuilt rather than stacked.
                    RemoveChildShapes();
                    Length = graphicalFixtureAssignment.AssociatedFixture.FixtureSize;
                    // A zero, negative or int.MaxValue length leaves the label removed. The
                    // container must be a CompositeShape for the re-add.
                    if (Length > 0 && Length != int.MaxValue)
                    {
                        (containerShape as CompositeShape).AddShapeComponent(this);
                    }
                }
            }
        }

        private void RemoveChildShapes()
        {
            CompositeShape compositeShape = containerShape as CompositeShape;
            // When shape is set, the background and both arrows are treated as set too.
            if (shape != null)
            {
                List<IDrawableShape> shapes = new List<IDrawableShape>() { shape, backgroundShape, leftArrow, rightArrow };
                foreach (IDrawableShape otherShape in shapes)
                {
                    compositeShape.RemoveShape(otherShape);
                    if (compositeShape.Children.Contains((Visual)otherShape))
                    {
                        compositeShape.Children.Remove((Visual)otherShape);
                    }
                    otherShape.DeleteShape();
                }
                // Clearing the fields makes a second call do nothing.
                shape = null;
                backgroundShape = null;
                leftArrow = null;
                rightArrow = null;
            }
        }

        protected override void OnDispose()
        {
            // Child shapes go first, then the handler, and only then the base cleanup.
            RemoveChildShapes();
            this.HookParentPropertyChange(true);
            base.OnDispose();
        }
    }
}
