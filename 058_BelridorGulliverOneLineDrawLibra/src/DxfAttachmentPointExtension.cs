/*
 * Converts a DXF attachment point into CadLib's AttachmentPoint by matching the nine named
 * positions one to one, across the bottom, middle and top rows. Any value outside those nine cases
 * is rejected with an exception, so callers never receive a guessed default alignment.
 */
using System;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
namespace Belridor.Gulliver.OneLineDrawLibrary
{
    public static class DxfAttachmentPointExtension
    {
        /// <summary>
        /// Each case returns the AttachmentPoint of the same name and keeps both its vertical and
        /// horizontal parts, so MiddleRight, for example, stays right-aligned on the middle line.
        /// </summary>
        public static AttachmentPoint GetAttachmentPoint(this DxfAttachmentPoint dxfPlacement)
        {
            switch (dxfPlacement)
            {
                case DxfAttachmentPoint.BottomCenter:
                    {
                        return AttachmentPoint.BottomCenter;
                    }
                case DxfAttachmentPoint.BottomLeft:
                    {
                        return AttachmentPoint.BottomLeft;
                    }
                case DxfAttachmentPoint.BottomRight:
                    {
                        return AttachmentPoint.BottomRight;
                    }
                case DxfAttachmentPoint.MiddleCenter:
                    {
                        return AttachmentPoint.MiddleCenter;
                    }
                case DxfAttachmentPoint.MiddleLeft:
                    {
                        return AttachmentPoint.MiddleLeft;
                    }
                case DxfAttachmentPoint.MiddleRight:
                    {
                        return AttachmentPoint.MiddleRight;
                    }
                case DxfAttachmentPoint.TopCenter:
                    {
                        return AttachmentPoint.TopCenter;
                    }
                case DxfAttachmentPoint.TopLeft:
                    {
                        return AttachmentPoint.TopLeft;
                    }
                case DxfAttachmentPoint.TopRight:
                    {
                        return AttachmentPoint.TopRight;
                    }
                default:
                    {
                        // A plain System.Exception carries the unmatched value in its message, and
                        // nothing is caught here, so the failure reaches the caller.
                        throw new Exception($"Wrong dxf attchement point {dxfPlacement} specified");
                    }
            }
        }
    }
}
