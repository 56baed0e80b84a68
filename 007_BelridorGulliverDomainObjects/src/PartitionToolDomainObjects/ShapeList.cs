/*
 * Loads and creates the child shapes that a project object owns, on top of the generic domain list
 * base. Fetch picks a stored query by the owner's object type and turns each row into a shape
 * through the shape cache, so shapes already loaded are reused. It adds each shape while the
 * owner's list-changed events are held back. The three AddNew overloads build unsaved line,
 * polygon, area-point or text shapes from the caller's geometry and append them. Each overload
 * throws for any type that does not fit it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects;

/// <summary>
/// This class is implementation specific for internal use only 
/// </summary>
internal class ShapeList : DomainObjectListBase<Shape, ProjectDomainObjectBase>
{
    public ShapeList(ProjectDomainObjectBase parent, string listName) : base(parent, listName)
    {
        DefaultItemBaseName = stringManager.GetString(I18NStringKey.PartitionTool_Shapes);
    }

    public override void Fetch()
    {
        // A new owner has nothing stored yet, so there are no children to load and the list is
        // left as it is.
        if (OwnerOfTheList.IsNew) //return, if the parent is new
        {
            return;
        }

        uint parentID = OwnerOfTheList.Id;

        Shape obj;
        // Only a shape container, an area-point shape or a line shape can own stored shapes here.
        // For any other owner type the switch matches nothing and the list stays empty.
        switch(OwnerOfTheList.ObjectType)
        {
            case ObjectType.ShapeContainer:
                // A container's shapes are looked up by the container's id.
                using(IDBProvider writer =
                DataAccessManager.NewProjectProvider("sel_ShapesInShapeContainer"))
                {
                    /* Set up input parameters */
                    writer.Add("@ShapeContainerID", parentID);
                    /* Execute provider */
                    IBelridorDataReader reader = writer.ExecuteReader();
                    /* Suppress events on the parent until all items are loaded into list */
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    /* Extract data from reader */
                    while (reader.Read())
                    {
                        // A row for a shape already in the cache returns the cached instance, so a
                        // shape reached through several lists is the same object in each.
                        obj = Shape.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(obj);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
                break;
            case ObjectType.AreaPointShape:
            case ObjectType.LineShape:
                // Area-point and line shapes own child shapes too, such as the text label drawn
                // beside them. They use the same loading steps, keyed by the parent shape's id.
                using (IDBProvider writer =
                DataAccessManager.NewProjectProvider("sel_ShapesInShape"))
                {
                    /* Set up input parameters */
                    writer.Add("@InpShapeID", parentID);
                    /* Execute provider */
                    IBelridorDataReader reader = writer.ExecuteReader();
                    /* Suppress events on the parent until all items are loaded into list */
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    /* Extract data from reader */
                    while (reader.Read())
                    {
                        obj = Shape.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(obj);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
                break;
        }
    }

    /// <summary>
    /// Adds a new Shape (Not Persistent) to the list given a type of shape and points
    /// </summary>
    /// <param name="points">Collection of Point type used by the Lines and Polygon</param>
    /// <returns>Newly added Shape</returns>
    internal Shape AddNew(List<Point> points, ObjectType type)
    {
        Shape newShape;

        // Only line and polygon shapes are built from a point list, and the caller's points go
        // unchanged to that shape's factory.
        switch(type)
        {
            case ObjectType.LineShape:
                newShape = LineShape.Create(OwnerOfTheList, points);
                break;
            case ObjectType.PolygonShape:
                newShape = PolygonShape.Create(OwnerOfTheList, points);
                break;
            // An area-point shape needs its Area, so it must come through the overload that takes
            // one. Asking for it here always throws.
            case ObjectType.AreaPointShape:
                throw new Exception(stringManager.GetExceptionString(I18NStringKey.PartitionTool_CannotAddAreaPointShape));
            // Any other type, text included, throws with the type name inserted into the localized
            // message.
            default:
                throw new Exception(stringManager.GetExceptionString(I18NStringKey.PartitionTool_UnknownShapeType, new object[] { type.ToString() }));
        }

        Add(newShape);
        return newShape;
    }

    /// <summary>
    /// Adds a new Area Point Shape (Not Persistent) to the list given a type of shape, point and area object
    /// </summary>
    /// <param name="point">Point where AreaPointShape is placed </param>
    /// <param name="area">Associated Area </param>
    /// <returns>Newly added Shape</returns>
    internal Shape AddNew(Point point, ObjectType type,Area area)
    {
        Shape newShape;

        // Any type other than area point throws, even though the call carries an Area.
        if (type == ObjectType.AreaPointShape)
        {
           newShape= AreaPointShape.Create(OwnerOfTheList, point,area);
        }
        else
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.PartitionTool_UnknownShapeType, new object[] { type.ToString() }));
        }
        Add(newShape);
        return newShape;
    }

    /// <summary>
    /// Text shapes are anchored at a single point and need no Area. Every other type throws.
    /// </summary>
    internal Shape AddNew(Point point, ObjectType type)
    {
        Shape newShape;

        if (type == ObjectType.TextShape)
        {
            // The text shape keeps this point as its first and only point.
            newShape = TextShape.Create(OwnerOfTheList, point);
        }
        else
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.PartitionTool_UnknownShapeType, new object[] { type.ToString() }));
        }
        Add(newShape);
        return newShape;
    }
}
