/*
 * Flags for extra shapes a bound covers; Both equals 3, Parent plus Child.
 */
using System;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

[Flags]
public enum ShapeIncludesInBound
{
    None = 0,
    Parent = 1,	// the outter boundary PLUS the Parent shape shape if any
    Child = 2,	// the outter boundary PLUS the Child shapes if any
    Both = 1 | 2
}
