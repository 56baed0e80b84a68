/*
 * Product details of a unit item instance, valid only when both Name and ProductFamily are
 * non-empty.
 */
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public class ProductInfoDto
    {
        public string Name { get; set; }

        public string ProductFamily { get; set; }

        internal virtual bool ValidateInternal()
        {
            return !String.IsNullOrEmpty(Name) && !String.IsNullOrEmpty(ProductFamily);
        }
    }
}
