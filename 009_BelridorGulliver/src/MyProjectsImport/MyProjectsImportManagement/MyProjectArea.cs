/*
 * Wraps one area DTO so the import can use it alongside the other data objects; a null DTO is
 * rejected when the object is built.
 */
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement
{
    /// <summary>
    /// Encapsulation of AreaDto
    /// </summary>
    public class MyProjectArea : MyProjectImportDataObjectBase
    {
        internal MyProjectArea(AreaDto areaDto)
        {
            if (areaDto == null)
            {
                throw new System.ArgumentException("AreaDto must be non-null");
            }

            this.areaDto = areaDto;
        }
        
        #region Public Properties

        public AreaDto areaDto { get; private set; }

        #endregion Public Properties
    }
}
