// Stands in for Autodesk's Civil 3D .NET API: the settings and cogo points of the one drawing.
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;

namespace Autodesk.Civil
{
    public enum DrawingUnitType
    {
        Meters,
        USSurveyFeet,
        USSurveyInches,
        Millimeters,
        Centimeters,
        Decimeters,
        Feet
    }

    public enum AngleUnitType
    {
        Radian,
        Degrees,
        Gradians
    }

    public enum ImperialToMetricConversionType
    {
        InternationalFoot,
        UsSurveyFoot
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument { get; } = new CivilDocument();
    }

    public class CivilDocument
    {
        public SettingsRoot Settings { get; } = new SettingsRoot();
        public CogoPointCollection CogoPoints { get; } = new CogoPointCollection();
    }
}

namespace Autodesk.Civil.Settings
{
    public class SettingsRoot
    {
        public SettingsDrawing DrawingSettings { get; } = new SettingsDrawing();
    }

    public class SettingsDrawing
    {
        public SettingsUnitZone UnitZoneSettings { get; } = new SettingsUnitZone();
    }

    public class SettingsUnitZone
    {
        public DrawingUnitType DrawingUnits { get; set; }
        public ImperialToMetricConversionType ImperialToMetricConversion { get; set; }
        public double DrawingScale { get; set; } = 1;
        public AngleUnitType AngularUnits { get; set; }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class CogoPoint : DBObject
    {
        internal CogoPoint(Point3d location, string rawDescription)
        {
            Location = location;
            RawDescription = rawDescription;
        }

        public Point3d Location { get; }
        public string RawDescription { get; set; }
    }

    public class CogoPointCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> objectIds = new List<ObjectId>();

        /// <summary>
        /// This stub ignores useNextPointNumSetting and gives the point no number; in Civil 3D the
        /// flag chooses whether the drawing's next-point-number setting numbers the point.
        /// </summary>
        public ObjectId Add(Point3d location, string rawDescription, bool useNextPointNumSetting)
        {
            ObjectId objectId = new ObjectId(new CogoPoint(location, rawDescription));
            objectIds.Add(objectId);
            return objectId;
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            return objectIds.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
