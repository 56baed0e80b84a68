/*
 * Records the id and object type of a deleted child as a read-only pair. The values are set once
 * by the internal constructor and no member changes them afterwards. The private parameterless
 * constructor leaves the id at 0 and the type at its enum default.
 */
namespace Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

/// <summary>
/// Class representing deleted child object's id and type.
/// </summary>
public class DeletedChildInfo
{
    /// <summary>
    /// ID of the child.
    /// </summary>
    private uint childId;

    /// <summary>
    /// Object Type of the child.
    /// </summary>
    private ObjectType childObjectType;

    /// <summary>
    /// Gets the deleted child object's ID.
    /// </summary>
    public uint ChildId
    {
        get
        {
            return this.childId;
        }
    }

    /// <summary>
    /// Gets the deleted child object's type.
    /// </summary>
    public ObjectType ChildObjectType
    {
        get
        {
            return this.childObjectType;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeletedChildInfo"/> class. Initializes DeletedChildInfo.
    /// </summary>
    private DeletedChildInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DeletedChildInfo"/> class. Used to create the object.
    /// </summary>
    /// <param name="id"> Id of the child object.</param>
    /// <param name="type"> Type of the child object.</param>
    internal DeletedChildInfo(uint id, ObjectType type)
    {
        // Id and type are stored exactly as given, with no check against existing objects.
        this.childId = id;
        this.childObjectType = type;
    }
}
