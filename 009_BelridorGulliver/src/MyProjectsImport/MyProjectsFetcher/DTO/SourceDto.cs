/*
 * Source reference of a unit item instance, valid only when LineItemUid is non-empty.
 */
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO
{
    public class SourceDto
    {
        public string LineItemUid { get; set; }

        internal bool ValidateInternal()
        {
            return !String.IsNullOrEmpty(LineItemUid);
        }
    }
}
