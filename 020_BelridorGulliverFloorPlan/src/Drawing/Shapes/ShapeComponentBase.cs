/*
 * Base for parts attached to a shape that belong to a graphical domain object. The constructor
 * stores the owning object and the container shape. Subclasses supply the drawable shapes, the
 * alignment and the validity check. The container can be swapped later, and Dispose passes cleanup
 * to the overridable OnDispose hook.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

internal abstract class ShapeComponentBase<T> : IShapeComponent
    where T : GraphicalDomainObjectBase
{
    protected T parentGraphicalObject;
    protected IContainerShape containerShape;
    public abstract List<IDrawableShape> GetShapes();
    /// <summary>
    /// Set only by the constructor, and false unless the creator passes true.
    /// </summary>
    public bool IsAutoCreated { get; private set; }

    public abstract ContentAlignment GetContentAlignment();

    public abstract bool IsValid();

    public void Dispose()
    {
        OnDispose();
        GC.SuppressFinalize(this);
    }

    protected virtual void OnDispose() { }

    /// <summary>
    /// Replaces the container after construction, so later subclass code sees the new one.
    /// </summary>
    internal void UpdateContainerShape(IContainerShape newContainerShape)
    {
        containerShape = newContainerShape;
    }

    protected ShapeComponentBase(T ownergraphicalObject, IContainerShape ownerCompositeShape, bool isAutoCreated = false)
    {
        parentGraphicalObject = ownergraphicalObject;
        containerShape = ownerCompositeShape;
        IsAutoCreated = isAutoCreated;
    }
}
