/*
 * Holds one entry, a label and an id, for the Kaleido display settings page; both are set only in
 * the constructor and never change afterwards, so no change notice is raised.
 */
using System;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// A view model for the setting page of the Display section of the Kaleido application page
    /// </summary>
    public class KaleidoDisplayViewModel : ViewModelBase
    {
        private string _label;
        private uint _id;

        public string Label { get { return _label; } }
        public uint Id { get { return _id; } }

        /// <summary>
        /// Creates an instance of the KaleidoDisplayViewModel object 
        /// </summary>
        /// <param name="label">String for description of theD isplay,'Wired','Wireless' format</param>
        /// <param name="id">Id of the display</param>
        public KaleidoDisplayViewModel(string label, uint id)
        {
            _id = id;
            _label = label;
        }
    }
}
