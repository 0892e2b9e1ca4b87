// Stands in for Autodesk's AutoCAD .NET API: one drawing, whose command line is standard input and output.
using System;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; } = new Document();
    }

    public class Document
    {
        internal Document()
        {
            Editor = new Editor(this);
        }

        public Editor Editor { get; }
        public Database Database { get; } = new Database();
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        OK,
        Cancel,
        Error
    }

    public class Editor
    {
        internal Editor(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Write(message, parameter);
        }

        public PromptResult GetString(PromptStringOptions options)
        {
            Console.Write(options.Message);
            string line = Console.ReadLine();
            return new PromptResult(line == null ? PromptStatus.Cancel : PromptStatus.OK, line);
        }

        /// <summary>
        /// This stub only parses typed text "x,y" or "x,y,z" in the invariant culture, with Z as 0
        /// when missing, and gives Error otherwise; AutoCAD also accepts points picked in the
        /// drawing.
        /// </summary>
        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            Console.Write(options.Message);
            string line = Console.ReadLine();
            string[] fields = (line ?? "").Split(',');
            double[] coordinates = new double[3];
            bool bValid = line != null && fields.Length is 2 or 3;
            for (int i = 0; bValid && i < fields.Length; i++)
                bValid = double.TryParse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out coordinates[i]);
            return new PromptPointResult(bValid ? PromptStatus.OK : PromptStatus.Error, new Point3d(coordinates[0], coordinates[1], coordinates[2]));
        }
    }

    public class PromptOptions
    {
        public PromptOptions(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult)
        {
            Status = status;
            StringResult = stringResult;
        }

        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value) : base(status, null)
        {
            Value = value;
        }

        public Point3d Value { get; }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum MeasurementValue
    {
        English,
        Metric
    }

    public enum OpenMode
    {
        ForRead,
        ForWrite
    }

    public class Database
    {
        public MeasurementValue Measurement { get; set; }
        public double Thickness { get; set; }
        public double Angbase { get; set; }
        public TransactionManager TransactionManager { get; } = new TransactionManager();
    }

    public class TransactionManager
    {
        public Transaction StartTransaction()
        {
            return new Transaction();
        }
    }

    /// <summary>
    /// Commit and Dispose do nothing here, and objects are changed directly; in AutoCAD, Commit
    /// keeps the transaction's changes and disposing an uncommitted transaction aborts them.
    /// </summary>
    public class Transaction : IDisposable
    {
        public void Commit() { }
        public void Dispose() { }
    }

    public class DBObject { }

    public readonly struct ObjectId
    {
        private readonly DBObject dbObject;

        internal ObjectId(DBObject dbObject)
        {
            this.dbObject = dbObject;
        }

        /// <summary>
        /// The mode is ignored and no transaction is needed; in AutoCAD an object opened ForRead
        /// throws when modified.
        /// </summary>
        public DBObject GetObject(OpenMode mode)
        {
            return dbObject;
        }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public readonly record struct Point3d(double X, double Y, double Z);
}
