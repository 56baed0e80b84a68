/*
 * Base class for the drag sources that DragManager uses: subclasses supply AllowedEffects and
 * DragSourceActions. The key, adorner, cursor and payload are plain properties that DragManager
 * fills during a drag and ResetVisualItem clears afterwards. The optional callbacks throw unless
 * overridden.
 */
#region Using

using System;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

#endregion

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	public abstract class DragSourceBase : IDragSource
	{
		#region " IDragSource Members "

		public abstract DragDropEffects AllowedEffects { get; }

        public DragDropCommunicationType DragSourceKey
        {
            get;
            set;
        }

        /// <summary>
        /// Returning false makes DragManager skip both the adorner and the feedback handler it
        /// needs.
        /// </summary>
        public virtual bool AddAdorner
        {
            get { return true; }
        }

        public virtual Cursor DragCursor { get; set; }

        public BaseAdorner DragAdorner { get; set; }

		public abstract DragSourceActions DragSourceActions { get; }

        public object SourceObject { get; set; }

        public virtual void SetData(ref System.Windows.DataObject data)
        {
            // Stores the source itself under the key's name, so a drop target reads it back with
            // the same key.
            data.SetData(this.DragSourceKey.ToString(), this);
        }

        public virtual void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
            throw new NotImplementedException("GiveFeedback not implemented");
		}

		public virtual void DragSource_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			throw new NotImplementedException("Query Continue drag not implemented");
		}

		public virtual void DoDragDropDone()
		{
			throw new NotImplementedException("DoDragDropDone not implemented");
		}

        public virtual void ResetVisualItem()
        {
            this.DragAdorner = null;
            this.DragCursor = null;
        }

		#endregion
	}
}
