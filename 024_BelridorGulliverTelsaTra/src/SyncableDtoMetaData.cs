/*
 * Holds metadata that is stored in a product's Tags. It covers the local object identity and type,
 * whether the product is dependent, and its category.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class SyncableDtoMetaData
    {
        public uint ObjectId { get; set; }
        public ushort ObjectType { get; set; }
        public bool IsDependentProduct { get; set; }
        public string ProductCategory { get; set; }
    }

    /// <summary>
    /// Carries only the project identifier.
    /// </summary>
    [Serializable]
    public class DtoMetaData
    {
        public Guid GUIProjectId { get; set; }
    }
}
