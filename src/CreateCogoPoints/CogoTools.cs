/*
 * Registers a Civil 3D extension that prints a load message, plus three commands. One reports the
 * drawing's unit and angle settings and writes derived conversion ratios into the drawing
 * database. One creates COGO points from interactive description and location prompts. One creates
 * COGO points from a comma-separated coordinate file and then deletes that file. Each creation
 * command opens one transaction on the active drawing and adds every point through the document's
 * COGO point collection. It then overwrites each point's raw description and commits once at the
 * end, so all points of a run are saved together. IsUsSurvey separately reports and returns the
 * survey-foot mode.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using System;
using System.Globalization;
using System.IO;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;

namespace CreateCogoPoints
{
    public class CogoTools : IExtensionApplication
    {
        /// <summary>
        /// Default description passed to every Add call; each command then replaces it through
        /// RawDescription.
        /// </summary>
        private const string CogoDescription = "Survey Point (MultiWorx)";
        /// <summary>
        /// Runs when the assembly is loaded and writes a load message to the active document's
        /// command line.
        /// </summary>
        public void Initialize()
        {
            Editor objEditor = Application.DocumentManager.MdiActiveDocument.Editor;
            objEditor.WriteMessage("[A]Loaded Alrinor CreateCogoPoints module.\n");
        }
        public void Terminate() { }


        /// <summary>
        /// Reads the Civil drawing's unit-zone settings and echoes survey-foot mode, drawing units
        /// (name and numeric value) and the database measurement system to the command line. It
        /// returns true only when the imperial-to-metric conversion is set to US survey foot.
        /// </summary>
        public static bool IsUsSurvey()
        {
            SettingsUnitZone obTmpUnitZoneSetting = CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings;
            bool bTmpIsUsSurvey = obTmpUnitZoneSetting.ImperialToMetricConversion == ImperialToMetricConversionType.UsSurveyFoot;
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("[A]US Survey mode is {0}.\n", bTmpIsUsSurvey ? "on" : "off");

            DrawingUnitType iTmpType = obTmpUnitZoneSetting.DrawingUnits;
            int iTmpCode = (int)iTmpType;
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("[A]DrawingUnits is {0} / {1}.\n", iTmpType, iTmpCode);

            Database dbTmp = Application.DocumentManager.MdiActiveDocument.Editor.Document.Database;
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("[A]Measurement is {0}.\n", dbTmp.Measurement);

            return bTmpIsUsSurvey;
        }

        [CommandMethod("TWDETECTUSSURVEY")]
        public static void DetectUsSurvey()
        {
            SettingsUnitZone obUnitZone = CivilApplication.ActiveDocument.Settings.DrawingSettings.UnitZoneSettings;
            DrawingUnitType iDrawUnits = obUnitZone.DrawingUnits;
            bool bTmpIsUsSurvey = obUnitZone.ImperialToMetricConversion == ImperialToMetricConversionType.UsSurveyFoot;
            double dScale = obUnitZone.DrawingScale;
            AngleUnitType iAngleUnits = obUnitZone.AngularUnits;

            Editor obEditor = Application.DocumentManager.MdiActiveDocument.Editor;
            Database obDatabase = Application.DocumentManager.MdiActiveDocument.Database;
            // English measurement in the database is used only by the default unit case below.
            bool Database_English = obDatabase.Measurement == MeasurementValue.English;
            obEditor.WriteMessage("[A]Civil.DrawSettings.DrawingUnits is {0}({1}), scale={2}.\n", iDrawUnits, (int)iDrawUnits, dScale);

            obEditor.WriteMessage("[A]Imperial-Metric Conversion mode: {0}\n", bTmpIsUsSurvey ? "US Survey Foot" : "International Foot");
            obEditor.WriteMessage("[A]Civil.DrawSettings.AngularUnits is {0}({1}).\n", iAngleUnits, (int)iAngleUnits);

            // Drawing units per meter, e.g. millimeters give 1000; for feet and inches the factor
            // depends on whether US survey or international foot conversion is active.
            double Database_dRatio;
            switch (iDrawUnits)
            {
                case DrawingUnitType.Meters:
                    Database_dRatio = 1.0;
                    break;

                case DrawingUnitType.USSurveyFeet:
                    Database_dRatio = bTmpIsUsSurvey ? 3.2808333333333333 : 3.2808398950131235;
                    break;

                case DrawingUnitType.USSurveyInches:
                    Database_dRatio = bTmpIsUsSurvey ? 39.37 : 39.37007874015748;
                    break;

                case DrawingUnitType.Millimeters:
                    Database_dRatio = 1000;
                    break;

                case DrawingUnitType.Centimeters:
                    Database_dRatio = 100;
                    break;

                case DrawingUnitType.Decimeters:
                    Database_dRatio = 10;
                    break;

                // Unit types not listed fall back on the database: English measurement uses the
                // foot factor, anything else is treated as meters.
                default: // From Database
                    Database_dRatio = Database_English ? (bTmpIsUsSurvey ? 3.2808333333333333 : 3.2808398950131235) : 1;
                    break;
            }

            // Radians per angular unit, e.g. degrees give pi/180, about 0.01745; unlisted angle
            // types count as radians.
            double Database_dAngleRatio;
            switch (iAngleUnits)
            {
                case AngleUnitType.Radian:
                    Database_dAngleRatio = 1.0;
                    break;

                case AngleUnitType.Degrees:
                    Database_dAngleRatio = (Math.PI / 180.0);
                    break;

                case AngleUnitType.Gradians:
                    Database_dAngleRatio = (Math.PI / 200.0);
                    break;

                default:
                    Database_dAngleRatio = 1.0;
                    break;
            }

            // Both ratios are written negated into the drawing's Thickness and Angbase values,
            // e.g. a millimeter drawing in degrees stores -1000 and about -0.01745.
            obDatabase.Thickness = -Database_dRatio;
            obDatabase.Angbase = -Database_dAngleRatio;
        }

        [CommandMethod("TWCREATECOGOPOINTS")]
        public static void CreateCogoPoints()
        {
            CogoPointCollection cogoPoints = CivilApplication.ActiveDocument.CogoPoints;

            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // One transaction spans the whole prompt loop, so nothing is saved until the loop ends
            // and Commit runs; points from earlier passes are kept even when the last prompt is
            // cancelled.
            using (Transaction tr = ed.Document.Database
                                      .TransactionManager.StartTransaction())
            {
                // Prompt for a couple of values
                PromptPointOptions ppo =
                    new PromptPointOptions("\nEnter location:");
                PromptStringOptions pso =
                    new PromptStringOptions("\nEnter description:");
                // Each pass asks for a description first, then a location; any non-OK status at
                // either prompt ends the loop.
                while (true)
                {
                    PromptResult prDesc = ed.GetString(pso);
                    if (prDesc.Status != PromptStatus.OK)
                        break;

                    string strTmp = prDesc.StringResult;
                    // A typed literal ^c^c also ends input, compared exactly and case-sensitively.
                    if (strTmp == "^c^c")       // Ctrl+C,Ctrl+C, i.e. ESC ESC.
                        break;

                    PromptPointResult pr = ed.GetPoint(ppo);
                    if (pr.Status != PromptStatus.OK)
                        break;

                    // Add cogo point on the current UCS
                    var objID = cogoPoints.Add(pr.Value, CogoDescription, true);
                    // The returned id is opened for write inside the active transaction so the raw
                    // description can replace the default one given to Add.
                    DBObject obj = objID.GetObject(OpenMode.ForWrite);
                    if (obj is CogoPoint point)
                    {
                        point.RawDescription = strTmp;
                    }
                }
                tr.Commit();
            }
        }

        [CommandMethod("TWCREATECOGOFFILE")]
        public static void CreateCogoPointsFromFile()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptStringOptions pso =
                new PromptStringOptions("\nEnter file name:");
            PromptResult prFileName = ed.GetString(pso);
            if (prFileName.Status != PromptStatus.OK)
                return;

            string strFile = prFileName.StringResult;
            // A missing file ends the command silently, with no message.
            if (!File.Exists(strFile))
                return;

            CogoPointCollection cogoPoints = CivilApplication.ActiveDocument.CogoPoints;

            using (Transaction tr = ed.Document.Database.TransactionManager.StartTransaction())
            {
                // Use a file of coordinates
                using (var sr = new StreamReader(strFile))
                {
                    string strLine;
                    // Each line is read as x,y,z[,description], split on every comma with no quote
                    // handling, e.g. 100.5,200,10.2,FLS14490 gives a point at (100.5, 200, 10.2)
                    // described FLS14490; fields after the fourth are ignored.
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        string[] strLayout = strLine.Split(new char[] { ',' });
                        // Lines with fewer than three fields, including blank lines, are skipped.
                        if (strLayout.Length >= 3)
                        {
                            // Numbers are parsed with invariant culture, so the decimal separator
                            // is always a period; a parse or add failure drops just that line and
                            // the import goes on.
                            try
                            {
                                double x = double.Parse(strLayout[0], CultureInfo.InvariantCulture);
                                double y = double.Parse(strLayout[1], CultureInfo.InvariantCulture);
                                double z = double.Parse(strLayout[2], CultureInfo.InvariantCulture);
                                Point3d point = new Point3d(x, y, z);
                                // Without a fourth field the raw description becomes an empty
                                // string, replacing the default.
                                string strDesc = strLayout.Length > 3 ? strLayout[3] : "";
                                // Add cogo point on the world coordinate system
                                var objID = cogoPoints.Add(point, CogoDescription, true);
                                DBObject obj = objID.GetObject(OpenMode.ForWrite);
                                if (obj is CogoPoint cogoPoint)
                                {
                                    cogoPoint.RawDescription = strDesc; // For example, FLS14490
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                // All parsed points are committed in one transaction after the whole file is read.
                tr.Commit();
            }
            // The input file is deleted after the commit, and any deletion error is ignored, so a
            // locked or read-only file stays in place without notice.
            try
            {
                File.Delete(strFile);
            }
            catch
            {
            }
        }
    }
}
