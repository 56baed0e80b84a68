/*
 * Merges a shape's current transform with a newly applied one so that each transform type appears
 * once and a rotation is never lost. HandleShapeNewTransfrom chooses a path by which side is null.
 * A null old transform takes the new one as it is. A null new transform goes to
 * HandleNullNewtransform. Two non-null transforms go to HandleNotNullNewTransform, which also uses
 * HandleNullNewtransform when the new group is empty. ValidateTransfromBasedOnFeatureType
 * separately strips the transforms that a feature type does not support.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public class ShapeTransfromProvider : Singleton<ShapeTransfromProvider>
{
    private ShapeTransfromProvider()
    {
    }

    public Transform HandleShapeNewTransfrom(Transform oldTransform, Transform newTransform)
    {
        Transform finalTransfrom;
        if (oldTransform is null)
        {
            // With no old transform, the new one is returned unchanged, even when it is null.
            finalTransfrom = newTransform;
        }
        else if (newTransform is not null)
        {
            finalTransfrom = HandleNotNullNewTransform(oldTransform, newTransform);
        }
        else
        {
            finalTransfrom = HandleNullNewtransform(oldTransform);
        }

        return finalTransfrom;
    }

    /// <summary>
    /// Works in place on a group: unsupported children are removed from the caller's own
    /// TransformGroup, and that same group is returned even if it ends up empty. A single transform
    /// is returned only if its type is supported; otherwise, or for null, the result is null.
    /// </summary>
    public Transform? ValidateTransfromBasedOnFeatureType(SupportedFeatureType shapeSupportedFeatureType,
        Transform? newTransfrom)
    {
        if (newTransfrom is TransformGroup newTransformAsGroup)
        {
            // ToList copies the matches first, so removing them does not change the collection
            // while it is being enumerated.
            newTransformAsGroup
                .Children
                .Where(child => !shapeSupportedFeatureType.IsTranfromSupported(child.GetType()))
                .ToList()
                .ForEach(item => newTransformAsGroup.Children.Remove(item));
            return newTransformAsGroup;
        }

        if (newTransfrom is null || !shapeSupportedFeatureType.IsTranfromSupported(newTransfrom.GetType()))
        {
            return null;
        }
        return newTransfrom;
    }
    /// <summary>
    /// Input: Non Null oldTransform and Non Null NewTransform
    /// </summary>
    /// <param name="oldTransform"></param>
    /// <param name="newTransform"></param>
    /// <returns></returns>
    private Transform? HandleNotNullNewTransform(Transform oldTransform, Transform newTransform)
    {
        // Children are matched by type: a new transform replaces an old one of the same type, and
        // other old ones are kept. Kept old children come first and new ones after. A
        // TransformGroup applies its children in order, so this order changes the result. Example:
        // old {Rotate, Scale} with a new Translate gives {Rotate, Scale, Translate}, and with a
        // new Scale it gives {Rotate, new Scale}.
        Transform? finalTransform = null;
        if (oldTransform is TransformGroup oldTransformAsGroup)
        {
            if (newTransform is TransformGroup newTransformAsGroup)
            {
                if (newTransformAsGroup.Children.Any())
                {
                    var finalTransformGroup = new TransformGroup();
                    var filteredOldChildren =
                        oldTransformAsGroup.Children.Where(child =>
                            newTransformAsGroup.Children.All(newChild => newChild.GetType() != child.GetType()))
                            .ToList();
                    filteredOldChildren.AddRange(newTransformAsGroup.Children);
                    filteredOldChildren.ForEach(child => finalTransformGroup.Children.Add(child));
                    finalTransform = finalTransformGroup;
                }
                else
                {
                    // An empty new group counts as no new transform.
                    finalTransform = HandleNullNewtransform(oldTransform);
                }
            }
            else
            {
                var transformGroup = new TransformGroup();

                var filteredOldChildren =
                    oldTransformAsGroup.Children.Where(child => child.GetType() != newTransform.GetType())
                        .ToList();
                filteredOldChildren.Add(newTransform);

                filteredOldChildren.ForEach(child => transformGroup.Children.Add(child));
                finalTransform = transformGroup;
            }
        }
        else
        {
            if (newTransform is TransformGroup newTransformAsGroup)
            {
                if (newTransformAsGroup.Children.Any())
                {
                    var transformGroup = new TransformGroup();
                    newTransformAsGroup.Children.ToList().ForEach(child => transformGroup.Children.Add(child));
                    // The old single transform is appended after the new children only when none
                    // of them has its type. Example: old Rotate with new {Scale} gives {Scale,
                    // Rotate}, while with new {Rotate} the old one is dropped.
                    if (transformGroup.Children.Any(child => child.GetType() == oldTransform.GetType()) is false)
                    {
                        transformGroup.Children.Add(oldTransform);
                    }

                    finalTransform = transformGroup;
                }
                else
                {
                    finalTransform = HandleNullNewtransform(oldTransform);
                }
            }
            else
            {
                // Two single transforms of different types are combined with the old one first;
                // with the same type, the new one replaces the old.
                if (oldTransform.GetType() != newTransform.GetType())
                {
                    finalTransform = new TransformGroup
                    {
                        Children = { oldTransform, newTransform }
                    };
                }
                else
                {
                    finalTransform = newTransform;
                }
            }
        }

        return finalTransform;
    }
    /// <summary>
    /// Input:Non Null oldTransform and null new transform
    /// </summary>
    /// <param name="oldTransform"></param>
    /// <returns></returns>
    private Transform? HandleNullNewtransform(Transform oldTransform)
    {
        // CanReplaceTransformWithNull is false only for RotateTransform, so clearing keeps just
        // the rotations. Example: {Rotate, Scale} becomes {Rotate}, while {Scale} or a lone Scale
        // becomes null.
        Transform? finalTransform = null;
        if (oldTransform is TransformGroup oldTransformAsGroup)
        {
                var finalTransformGroup = new TransformGroup();
                oldTransformAsGroup.Children
                    .Where(child => CanReplaceTransformWithNull(child.GetType()) is false).ToList()
                    .ForEach(child => finalTransformGroup.Children.Add(child));
                if (finalTransformGroup.Children.Any())
                {
                    finalTransform = finalTransformGroup;
                }
        }
        else
        {
            if (CanReplaceTransformWithNull(oldTransform.GetType()) is false)
            {
                finalTransform = oldTransform;
            }
        }

        return finalTransform;
    }

    private bool CanReplaceTransformWithNull(Type transformType)
    {
        return !(transformType.Equals(typeof(RotateTransform)));
    }
}
