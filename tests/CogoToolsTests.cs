/*
 * Tests drive CogoTools through the stubbed drawing by redirecting the console and invoking
 * commands by their global names through reflection. The unit settings, the Database and the cogo
 * point collection are static and shared by every test, so parallel runs are disabled. Each test
 * sets whatever settings it depends on. Point tests count the collection first and compare only
 * the points added after that count.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;
using Xunit;
using static Autodesk.AutoCAD.DatabaseServices.MeasurementValue;
using static Autodesk.Civil.AngleUnitType;
using static Autodesk.Civil.DrawingUnitType;
using static Autodesk.Civil.ImperialToMetricConversionType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CreateCogoPoints.Tests
{
    public class CogoToolsTests
    {
        private static readonly SettingsUnitZone UnitZone = CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings;
        private static readonly Database Drawing = Application.DocumentManager.MdiActiveDocument.Database;

        /// <summary>
        /// The input string holds the typed answers separated by "\n", and the result is everything
        /// written to the console while the action runs.
        /// </summary>
        private static string Run(string input, Action action)
        {
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            action();
            return output.ToString();
        }

        /// <summary>
        /// Single throws unless exactly one method has this global name, and the match is
        /// case-sensitive, unlike the host's lookup.
        /// </summary>
        private static string Command(string globalName, string input)
        {
            MethodInfo method = typeof(CogoTools).GetMethods()
                .Single(m => m.GetCustomAttribute<CommandMethodAttribute>()?.GlobalName == globalName);
            return Run(input, () => method.Invoke(null, null));
        }

        /// <summary>
        /// Points come back in the order they were added to the shared collection.
        /// </summary>
        private static CogoPoint[] Points()
        {
            return CivilApplication.ActiveDocument.CogoPoints.Select(id => (CogoPoint)id.GetObject(OpenMode.ForRead)).ToArray();
        }

        [Fact]
        public void InitializeWritesLoadMessage()
        {
            IExtensionApplication plugIn = new CogoTools();
            Assert.Equal("[A]Loaded Alrinor CreateCogoPoints module.\n", Run("", plugIn.Initialize));
        }

        [Fact]
        public void IsUsSurveyFollowsConversion()
        {
            bool bUsSurvey = false;
            UnitZone.ImperialToMetricConversion = UsSurveyFoot;
            Assert.Contains("US Survey mode is on", Run("", () => bUsSurvey = CogoTools.IsUsSurvey()));
            Assert.True(bUsSurvey);

            UnitZone.ImperialToMetricConversion = InternationalFoot;
            Assert.Contains("US Survey mode is off", Run("", () => bUsSurvey = CogoTools.IsUsSurvey()));
            Assert.False(bUsSurvey);
        }

        /// <summary>
        /// Each row gives the expected length and angle ratios, which the test reads back negated
        /// from Thickness and Angbase. For example, Millimeters with Degrees expects -1000 and
        /// -π/180. US survey feet give 39.37/12 = 3.28083… with the UsSurveyFoot conversion and
        /// 1/0.3048 = 3.28084… with InternationalFoot. Feet in a Metric drawing expects 1.
        /// </summary>
        [Theory]
        [InlineData(Meters, InternationalFoot, English, Radian, 1.0, 1.0)]
        [InlineData(Millimeters, InternationalFoot, English, Degrees, 1000.0, Math.PI / 180.0)]
        [InlineData(Centimeters, InternationalFoot, English, Gradians, 100.0, Math.PI / 200.0)]
        [InlineData(Decimeters, InternationalFoot, English, Radian, 10.0, 1.0)]
        [InlineData(USSurveyFeet, UsSurveyFoot, English, Radian, 3.2808333333333333, 1.0)]
        [InlineData(USSurveyFeet, InternationalFoot, English, Radian, 3.2808398950131235, 1.0)]
        [InlineData(USSurveyInches, UsSurveyFoot, English, Radian, 39.37, 1.0)]
        [InlineData(USSurveyInches, InternationalFoot, English, Radian, 39.37007874015748, 1.0)]
        [InlineData(Feet, UsSurveyFoot, English, Radian, 3.2808333333333333, 1.0)]
        [InlineData(Feet, UsSurveyFoot, Metric, Radian, 1.0, 1.0)]
        public void DetectUsSurveyLeavesRatios(DrawingUnitType units, ImperialToMetricConversionType conversion,
            MeasurementValue measurement, AngleUnitType angles, double dRatio, double dAngleRatio)
        {
            UnitZone.DrawingUnits = units;
            UnitZone.ImperialToMetricConversion = conversion;
            UnitZone.AngularUnits = angles;
            Drawing.Measurement = measurement;

            // Empty input means the command gets no typed answers.
            Command("TWDETECTUSSURVEY", "");

            Assert.Equal(-dRatio, Drawing.Thickness);
            Assert.Equal(-dAngleRatio, Drawing.Angbase);
        }

        [Fact]
        public void CreateCogoPointsAddsEachPairUntilCancel()
        {
            int iBefore = Points().Length;
            // Answers alternate between a description and a point. "4.5,6" becomes Z 0 through the
            // stub's GetPoint. The "^c^c" line ends the first run without adding a point, and the
            // second run ends at the end of input.
            Command("TWCREATECOGOPOINTS", "FLS1\n1,2,3\nFLS2\n4.5,6\n^c^c\n");
            Command("TWCREATECOGOPOINTS", "FLS3\n7,8,9\n");

            CogoPoint[] added = Points().Skip(iBefore).ToArray();
            Assert.Equal(new[] { "FLS1", "FLS2", "FLS3" }, added.Select(p => p.RawDescription));
            Assert.Equal(new[] { new Point3d(1, 2, 3), new Point3d(4.5, 6, 0), new Point3d(7, 8, 9) }, added.Select(p => p.Location));
        }

        [Fact]
        public void CreateCogoPointsFromFileAddsGoodLinesAndDeletesFile()
        {
            string strFile = Path.GetTempFileName();
            // A line is x,y,z with an optional description, and a missing description is expected
            // to give "". The lines "7,8" and "x,9,10,BAD" are expected to add nothing.
            File.WriteAllLines(strFile, new[] { "1,2,3,FLS14490", "4.5,5,6", "7,8", "x,9,10,BAD" });
            int iBefore = Points().Length;
            // German culture uses a comma as the decimal separator, so the expected 4.5 holds only
            // if the file is parsed independently of the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");

            Command("TWCREATECOGOFFILE", strFile + "\n");
            // The second run is expected to add nothing, because the first run deletes the file.
            Command("TWCREATECOGOFFILE", strFile + "\n");

            CogoPoint[] added = Points().Skip(iBefore).ToArray();
            Assert.Equal(new[] { "FLS14490", "" }, added.Select(p => p.RawDescription));
            Assert.Equal(new[] { new Point3d(1, 2, 3), new Point3d(4.5, 5, 6) }, added.Select(p => p.Location));
            Assert.False(File.Exists(strFile));
        }
    }
}
