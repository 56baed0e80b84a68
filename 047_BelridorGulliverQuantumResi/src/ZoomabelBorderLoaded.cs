/*
 * Event delegate with the same sender and EventArgs signature as EventHandler.
 */
using System;

namespace Belridor.Gulliver.QuantumResi
{
    public delegate void ZoomabelBorderLoaded(object sender, EventArgs e);
}
