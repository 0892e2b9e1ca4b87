// Stands in for Civil 3D: sets the drawing's settings, loads the plug-in and runs the commands typed on standard input.
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using CreateCogoPoints;

// Both objects come from static singletons, so the settings written below are the same ones that
// any later code reaches through CivilApplication and Application.
SettingsUnitZone unitZone = CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings;
Database database = Application.DocumentManager.MdiActiveDocument.Database;
// Arguments are optional and positional: drawing units, imperial-to-metric conversion, angular
// units, then measurement. Each is matched case-insensitively against the enum names, and a name
// that matches none makes Enum.Parse throw. For example, "feet usSurveyFoot" sets only the first
// two.
if (args.Length > 0)
    unitZone.DrawingUnits = Enum.Parse<DrawingUnitType>(args[0], true);
if (args.Length > 1)
    unitZone.ImperialToMetricConversion = Enum.Parse<ImperialToMetricConversionType>(args[1], true);
if (args.Length > 2)
    unitZone.AngularUnits = Enum.Parse<AngleUnitType>(args[2], true);
if (args.Length > 3)
    database.Measurement = Enum.Parse<MeasurementValue>(args[3], true);

IExtensionApplication plugIn = new CogoTools();
plugIn.Initialize();
Console.Write("Command: ");
// One command name is read per line until standard input ends, and the prompt is written again
// after each command.
for (string name; (name = Console.ReadLine()) != null; Console.Write("\nCommand: "))
{
    // A method matches when its CommandMethod global name equals the trimmed input, ignoring case;
    // methods without the attribute give null and never match. The matching method is then invoked
    // as static with no arguments.
    MethodInfo command = typeof(CogoTools).GetMethods().FirstOrDefault(m => string.Equals(
        m.GetCustomAttribute<CommandMethodAttribute>()?.GlobalName, name.Trim(), StringComparison.OrdinalIgnoreCase));
    if (command == null)
        Console.Write("Unknown command \"{0}\".", name);
    else
        command.Invoke(null, null);
}
plugIn.Terminate();

// Locations are printed in the invariant culture, so decimals always use a point.
Console.WriteLine("\nTHICKNESS = {0}\nANGBASE = {1}", database.Thickness, database.Angbase);
foreach (ObjectId id in CivilApplication.ActiveDocument.CogoPoints)
{
    CogoPoint point = (CogoPoint)id.GetObject(OpenMode.ForRead);
    Console.WriteLine(FormattableString.Invariant($"Cogo point {point.Location.X},{point.Location.Y},{point.Location.Z}: {point.RawDescription}"));
}
