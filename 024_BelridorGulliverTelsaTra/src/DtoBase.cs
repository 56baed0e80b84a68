/*
 * Base class with a nullable Guid identity, a name and a description, shared by the product DTOs.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class DtoBase
    {
        public Guid? Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DtoBase() { }
    }
}
