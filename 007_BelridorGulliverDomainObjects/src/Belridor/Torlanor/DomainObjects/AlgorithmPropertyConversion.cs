/*
 * Keeps an ordered list of conversion stages and offers public ways to add and move them. Each
 * public add or move builds a command object and executes it. The internal AddNewChildInternal and
 * MoveChildInternal overrides change the list, and they accept only the ConversionStage type. The
 * stage list is created and fetched only on first access through ChildConversionStages, so every
 * path reaches it through that property and not the field. Any other child type is rejected with a
 * BelridorInvalidArgumentException that carries this class's name.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
  public class AlgorithmPropertyConversion : PropertyConversion
  {
    /// <summary>
    /// Stays null until ChildConversionStages is first read, so code should go through the
    /// property, since the field alone may still be null.
    /// </summary>
    private ConversionStageList childConversionStages;

    #region Constructors
    /// <summary>
    /// Sets only the object type; unlike the Create path, no name or parent is passed to the base
    /// here.
    /// </summary>
    internal AlgorithmPropertyConversion()
    {
      this.ObjectType = ObjectType.AlgorithmPropertyConversion;
    }

    private AlgorithmPropertyConversion(ObjectType objectType, string name, IntegrationCommandSet belridorParent)
      : base(objectType, name, belridorParent)
    {
    }

    /// <summary>
    /// Factory for a new conversion under the given parent, always tagged as
    /// ObjectType.AlgorithmPropertyConversion.
    /// </summary>
    internal static AlgorithmPropertyConversion Create(string name, IntegrationCommandSet belridorParent)
    {
      return new AlgorithmPropertyConversion(ObjectType.AlgorithmPropertyConversion, name, belridorParent);
    }
    #endregion Constructors
  
    #region Child properties
    internal ConversionStageList ChildConversionStages
    {
      get
      {
        // Lazy load: the list is built and fetched once, on the first read, and later reads return
        // the same instance without fetching again.
        if (this.childConversionStages == null)
        {
          this.childConversionStages = new ConversionStageList(this, "ChildConversionStages");
          // Fetch runs right after construction, so the first caller already sees the loaded
          // stages.
          this.childConversionStages.Fetch();
        }
        return this.childConversionStages;
      }
    }
    #endregion Child properties
    
    #region Internal and private methods
    protected override void DeleteDescendants()
    {
      // Going through the property means stages not yet loaded are fetched before DeleteAll, so
      // deleting an object whose list was never read still reaches its stages.
      this.ChildConversionStages.DeleteAll();
    }

    /// <summary>
    /// Reads nothing from the reader; the stages are not loaded here but on first access to
    /// ChildConversionStages.
    /// </summary>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
    }

    /// <summary>
    /// Writes only what the base writes; this override adds nothing for the stages.
    /// </summary>
    internal override void WriteProperties(IWriter writer)
    {
      base.WriteProperties(writer);
    }

    /// <summary>
    /// Appends a new stage to the end; any other type throws.
    /// </summary>
    internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
    {
      if (childObjectType == ObjectType.ConversionStage)
      {
        return this.ChildConversionStages.AddNew();
      }
      else
      {
        throw new BelridorInvalidArgumentException(I18NStringKey.CallDoesNotSupportTheParameterizedCombination, 
                        new object[]{typeof(AlgorithmPropertyConversion).ToString()});
      }
    }

    internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
    {
      if (childObjectType == ObjectType.ConversionStage)
      {
        return this.ChildConversionStages.AddNew(name);
      }
      else
      {
        throw new BelridorInvalidArgumentException(I18NStringKey.CallDoesNotSupportTheParameterizedCombination, 
                        new object[]{typeof(AlgorithmPropertyConversion).ToString()});
      }
    }
    
    /// <summary>
    /// Inserts at index, so existing stages from index onward shift back one place; with stages
    /// A,B,C and index 1 the order becomes A,new,B,C.
    /// </summary>
    internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
    {
      if (childObjectType == ObjectType.ConversionStage)
      {
        return this.ChildConversionStages.InsertNew(index);
      }
      else
      {
        throw new BelridorInvalidArgumentException(I18NStringKey.CallDoesNotSupportTheParameterizedCombination, 
                        new object[]{typeof(AlgorithmPropertyConversion).ToString()});
      }
    }

    internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
    {
      if (childObjectType == ObjectType.ConversionStage)
      {
        return this.ChildConversionStages.InsertNew(index, name);
      }
      else
      {
        throw new BelridorInvalidArgumentException(I18NStringKey.CallDoesNotSupportTheParameterizedCombination, 
                        new object[]{typeof(AlgorithmPropertyConversion).ToString()});
      }
    }

    /// <summary>
    /// Adds an existing stage to the end of this list; the cast relies on the ObjectType check
    /// before it.
    /// </summary>
    internal override void MoveChildInternal(DomainObjectBase child)
    {
      if (child.ObjectType == ObjectType.ConversionStage)
      {
        this.ChildConversionStages.Add((ConversionStage)child);
      }
      else
      {
        throw new BelridorInvalidArgumentException(I18NStringKey.CallDoesNotSupportTheParameterizedCombination, 
                        new object[]{typeof(AlgorithmPropertyConversion).ToString()});
      }
    }

    /// <summary>
    /// Same as the overload above but places the stage at index instead of the end.
    /// </summary>
    internal override void MoveChildInternal(DomainObjectBase child, int index)
    {
      if (child.ObjectType == ObjectType.ConversionStage)
      {
        this.ChildConversionStages.Insert(index, (ConversionStage)child);
      }
      else
      {
        throw new BelridorInvalidArgumentException(I18NStringKey.CallDoesNotSupportTheParameterizedCombination, 
                        new object[]{typeof(AlgorithmPropertyConversion).ToString()});
      }
    }
    #endregion Internal and private methods

    /// <summary>
    /// Returns a ReadOnlyCollection of all the children of type ConversionStage
    /// in this object. If none exist, the ReadOnlyCollection will be empty.
    /// </summary>
    /// <returns> A ReadOnlyCollection containing all the children.
    /// </returns>
    public ReadOnlyCollection<ConversionStage> GetChildConversionStages()
    {
      // Loads the stages first if needed, so an object whose stages were never read still returns
      // its stored stages.
      return this.ChildConversionStages.GetContents();
    }

    /// <summary>
    /// Add a new object of type ConversionStage to this object
    /// as a child. The child is added to the end of the collection
    /// of existing children.
    /// </summary>
    /// <returns>The new ConversionStage object.</returns>
    public ConversionStage AddNewConversionStage()
    {
      // The result of Execute is cast back to this type and the new stage is read from its list;
      // the cast throws InvalidCastException if the result is another type.
      AlgorithmPropertyConversion temp = (AlgorithmPropertyConversion)((ICommand)new AddNewChildCommand(this, ObjectType.ConversionStage)).Execute();
      // The new stage is taken as the last entry: with three stages before the call, Count becomes
      // 4 and index 3 is returned.
      return temp.ChildConversionStages[(temp.ChildConversionStages.Count - 1)];
    }

    /// <summary>
    /// Add a new object of type ConversionStage to this object
    /// as a child. The child is added to the end of the collection
    /// of existing children.
    /// </summary>
    /// <param name="name">The name of the child to be added.</param>
    /// <returns>The new ConversionStage object.</returns>
    public ConversionStage AddNewConversionStage(string name)
    {
      AlgorithmPropertyConversion temp = (AlgorithmPropertyConversion)((ICommand)new AddNewChildCommand(this, ObjectType.ConversionStage, name)).Execute();
      return temp.ChildConversionStages[(temp.ChildConversionStages.Count -  1)];
    }
    
    /// <summary>
    /// Add a new object of type ConversionStage to this object as
    /// a child at the specified index.
    /// </summary>
    /// <param name="index">The position to insert the new ConversionStage.</param>
    /// <returns>The new ConversionStage object.</returns>
    public ConversionStage AddNewConversionStage(int index)
    {
      // The stage is read back at the index passed in; with stages A,B and index 0, the entry
      // returned is the one now ahead of A.
      return ((AlgorithmPropertyConversion)((ICommand)new AddNewChildCommand(this, ObjectType.ConversionStage, index)).Execute()).ChildConversionStages[index];
    }

    /// <summary>
    /// Add a new object of type ConversionStage to this object as
    /// a child at the specified index.
    /// </summary>
    /// <param name="index">The position to insert the new ConversionStage.</param>
    /// <param name="name">The name of the child to be added.</param>
    /// <returns>The new ConversionStage object.</returns>
    public ConversionStage AddNewConversionStage(int index, string name)
    {
      // The command takes name before index, the reverse of this method's parameter order.
      return ((AlgorithmPropertyConversion)((ICommand)new AddNewChildCommand(this, ObjectType.ConversionStage, name, index)).Execute()).ChildConversionStages[index];
    }
    
    /// <summary>
    /// Move an existing object as a child to this object.    
    /// The child is added to the end of the collection
    /// of existing children.    
    /// </summary>
    /// <param name="child">The child to be moved.</param>
    public void MoveConversionStage(ConversionStage child)
    {
      ((ICommand)new MoveChildCommand(this, child)).Execute();
    }

    /// <summary>
    /// Move an existing object as a child to this object
    /// at the specified index.
    /// </summary>
    /// <param name="index">The position to insert the moved ConversionStage</param>
    /// <param name="child">The child to be moved.</param>
    public void MoveConversionStage(int index, ConversionStage child)
    {
      ((ICommand)new MoveChildCommand(this, child, index)).Execute();
    }
  }
}
