/*
 * Target quote revision for a difference request: the revision type, the revision id and the
 * change order revision ids.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    [Serializable]
    public class TargetQuoteRevisionDto
    {
        public RevisionType RevisionType { get; set; }
        public int RevisionRID { get; set; }
        public List<int> ChangeOrderRevisionIds { get; set; }
    }
}
