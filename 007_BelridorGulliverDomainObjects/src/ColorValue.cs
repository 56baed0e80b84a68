/*
 * Written here: the name under which ControlStationDevice.KeypadData compares a colour's catalogue id with
 * colours (ColorValue.Ceramic, ColorValue.Gloss): 036's BelridorColors, the enum of colour ids that
 * ControlStationDevice.Fetch casts ColorInfoId to; the two colours are appended there.
 */
global using ColorValue = Belridor.Gulliver.InfoObjects.ModelInfo.BelridorColors;
