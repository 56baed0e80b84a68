/*
 * Graphical state attached to a domain object, raising INotifyPropertyChanged when it changes.
 * Commands pass two gates: pre-validators are checked before a command executes, and validators
 * run only after that gate passes. Both GetValidators and Update take params object[], so the
 * meaning of their arguments is agreed between caller and implementer rather than fixed by the
 * types. GetGraphicalData returns typed sub-data, and GetSortedGraphicalObjects yields the
 * graphical objects in assignment order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides a way to access graphical data for domain object also allows the container region
    /// to pre-validate commands and validate graphical data. Each domain object must have a corresponding graphical
    /// data instance
    /// </summary>
    public interface IGraphicalData : INotifyPropertyChanged
    {
        /// <summary>
        /// Represents the owner ProjectDomainObjectBase instance. This is usually the domain object contained
        /// in the current test case which has its appearance controled by this instance of graphical data
        /// This is different from IGraphicalData.OwnerGraphicalObject.OwnerDomainObject in different network
        /// scenario (e.g. we could have devices from rf network as current test case).
        /// </summary>
        ProjectDomainObjectBase AssociatedDomainObject { get; set; }

        /// <summary>
        /// Returns graphical data that is determined by the passed type e.g. GraphicalDevice
        /// </summary>
        /// <typeparam name="T"> Graphical data type</typeparam>
        /// <returns>Associated graphical data instance</returns>
        T GetGraphicalData<T>();

        ///<summary>
        ///Returns graphical domain objects associated with the AssociatedDomainObject(s) sorted by their assignment order
        ///</summary>
        IEnumerable<IGraphicalDomainObject> GetSortedGraphicalObjects();

        /// <summary>
        /// Returns a list of pre-validators to test commands against this graphical data
        /// Pre-validators are validated before the command is executed
        /// </summary>
        /// <returns>List of pre-validators</returns>
        IEnumerable<IGraphicalDataPreValidator> GetPreValidators();

        /// <summary>
        /// Returns a list of validators to test graphical data of the this instance of IGraphicalData
        /// Only run after passing pre-validation.
        /// </summary>
        /// <returns>List of validators</returns>
        IEnumerable<IGraphicalDataValidator> GetValidators(params object[] parameters);
        /// <summary>
        /// CloneInternal takes no arguments and returns void, so a caller gets no copy back from
        /// this call.
        /// </summary>
        void CloneInternal();

        /// <summary>
        /// Updates the graphical data using the passed parameters
        /// This method is called whenever the associated domain object's state changes.
        /// </summary>
        /// <param name="parameters">Array of parameters</param>
        void Update(params object[] parameters);
    }
}
