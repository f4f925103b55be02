// Stand-in for the CAD library's drawing model (WW.Cad.Model and its tables; no registry serves
// the library): own code written from the project's callers, with only the members they need.
using System;
using System.Collections.Generic;
using WW.Cad.Base;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math.Geometry;

namespace WW.Cad.Base
{
    /// <summary>
    /// The records of one table in the order they were added, found by position or by name
    /// (any letter case). A name that is not there gives null.
    /// </summary>
    public class NamedCollection<T> : List<T> where T : DxfTableRecord
    {
        public T this[string name]
        {
            get { return Find(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }

        public bool TryGetValue(string name, out T value)
        {
            value = this[name];
            return value != null;
        }
    }
}

namespace WW.Cad.Model
{
    /// <summary>
    /// The drawing versions, each written to DXF as its $ACADVER.
    /// </summary>
    public enum DxfVersion { Unknown, Dxf12, Dxf13, Dxf14, Dxf15, Dxf18, Dxf21, Dxf24, Dxf27, Dxf32 }

    public enum MeasurementUnits { English, Metric }

    public enum AngularUnit { DecimalDegrees }

    public enum DrawingUnits { Unitless, Inches, Meters = 6 }

    public enum ReferenceResolutionType { IgnoreMissing }

    public class CloneContext
    {
        /// <summary>
        /// This stub keeps none of its three arguments; the library's CloneContext holds the source
        /// and target models and the resolution type for the cloning it serves.
        /// </summary>
        public CloneContext(DxfModel source, DxfModel target, ReferenceResolutionType resolution)
        {
        }
    }

    /// <summary>
    /// An AutoCAD colour index: 0 is by block, 256 by layer.
    /// </summary>
    public class Color
    {
        public short ColorIndex;

        public static Color CreateFromColorIndex(short index)
        {
            return new Color { ColorIndex = index };
        }
    }

    public class EntityColor : Color
    {
        public static readonly EntityColor ByLayer = CreateFromColorIndex(256);

        public static new EntityColor CreateFromColorIndex(short index)
        {
            return new EntityColor { ColorIndex = index };
        }
    }

    public static class EntityColors
    {
        public static readonly EntityColor Red = EntityColor.CreateFromColorIndex(1);
    }

    /// <summary>
    /// The values one application attached to an object, in order. ValueObject gives back the
    /// CLR value that was put in.
    /// </summary>
    public class DxfExtendedData
    {
        public readonly DxfAppId AppId;
        public readonly List<Value> Values = new List<Value>();

        public DxfExtendedData(DxfAppId app)
        {
            AppId = app;
        }

        public abstract class Value
        {
            public object ValueObject;
        }

        public class BinaryData : Value
        {
            public BinaryData(byte[] value) { ValueObject = value; }
        }

        public class Int32 : Value
        {
            public Int32(int value) { ValueObject = value; }
        }

        public class Int16 : Value
        {
            public Int16(short value) { ValueObject = value; }
        }

        public class Double : Value
        {
            public Double(double value) { ValueObject = value; }
        }
    }

    public class DxfExtendedDataCollection : List<DxfExtendedData>
    {
        /// <summary>
        /// The data of the application with that name, or null.
        /// </summary>
        public DxfExtendedData Get(DxfModel model, string appName)
        {
            return Find(d => d.AppId.Name == appName);
        }
    }

    public class DxfHeader
    {
        public DxfVersion AcadVersion;
        public short UnitMode;
        public bool DisplayLineWeight;
        public MeasurementUnits MeasurementUnits;
        public AngularUnit AngularUnit;
        public DrawingUnits InsUnits;
    }

    public class SummaryInfo
    {
        public string Author;
        public string Comments;
    }

    public class VPortCollection : NamedCollection<DxfVPort>
    {
        public DxfVPort GetActiveVPort()
        {
            if (!Contains("*Active")) Add(new DxfVPort { Name = "*Active" });
            return this["*Active"];
        }
    }

    public class DxfModel
    {
        public readonly DxfHeader Header = new DxfHeader();
        public readonly SummaryInfo SummaryInfo = new SummaryInfo();
        public readonly List<DxfEntity> Entities = new List<DxfEntity>();
        public readonly NamedCollection<DxfLayer> Layers = new NamedCollection<DxfLayer>();
        public readonly NamedCollection<DxfLineType> LineTypes = new NamedCollection<DxfLineType>();
        public readonly NamedCollection<DxfTextStyle> TextStyles = new NamedCollection<DxfTextStyle>();
        public readonly NamedCollection<DxfAppId> AppIds = new NamedCollection<DxfAppId>();
        public readonly NamedCollection<DxfBlock> Blocks = new NamedCollection<DxfBlock>();
        public readonly NamedCollection<DxfDimensionStyle> DimensionStyles = new NamedCollection<DxfDimensionStyle>();
        public readonly NamedCollection<DxfMLeaderStyle> MLeaderStyles = new NamedCollection<DxfMLeaderStyle>();
        public readonly VPortCollection VPorts = new VPortCollection();
        public readonly DxfLayout ActiveLayout = new DxfLayout();
        public DxfDimensionStyle CurrentDimensionStyle;
        public DxfMLeaderStyle DefaultMLeaderStyle;

        public DxfModel() : this(DxfVersion.Dxf18)
        {
        }

        public DxfModel(DxfVersion version)
        {
            Header.AcadVersion = version;
            Layers.Add(new DxfLayer { Name = "0" });
        }
    }
}

namespace WW.Cad.Model.Objects
{
    public class DxfLayout
    {
        public Rectangle2D Limits;
    }

    public class DxfMLeaderStyle : DxfTableRecord
    {
    }
}

namespace WW.Cad.Model.Tables
{
    public class DxfTableRecord
    {
        public string Name;
        public readonly DxfExtendedDataCollection ExtendedDataCollection = new DxfExtendedDataCollection();
    }

    public class DxfLayer : DxfTableRecord
    {
        public Color Color = Color.CreateFromColorIndex(7);
        public short LineWeight = -3;
        public DxfLineType LineType;
    }

    public class DxfLineType : DxfTableRecord
    {
        /// <summary>
        /// Dashes are positive, gaps negative, dots zero.
        /// </summary>
        public readonly double[] Elements;

        public DxfLineType(string name, double[] elements)
        {
            Name = name;
            Elements = elements;
        }
    }

    public class DxfTextStyle : DxfTableRecord
    {
        public string FontFilename;

        public DxfTextStyle(string name, string fontFilename)
        {
            Name = name;
            FontFilename = fontFilename;
        }
    }

    public class DxfAppId : DxfTableRecord
    {
        public DxfAppId(string name)
        {
            Name = name;
        }
    }

    public class DxfVPort : DxfTableRecord
    {
    }

    public class DxfBlock : DxfTableRecord
    {
        public WW.Math.Point3D BasePoint;
        public readonly List<DxfEntity> Entities = new List<DxfEntity>();

        public DxfBlock(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Moves the base point to the origin.
        /// </summary>
        public WW.Math.Matrix4D BaseTransformation
        {
            get { return WW.Math.Matrix4D.Translation(-BasePoint.X, -BasePoint.Y, -BasePoint.Z); }
        }
    }

    public class DxfDimensionStyle : DxfTableRecord
    {
        public double ScaleFactor = 1;
        public double LinearScaleFactor = 1;
        public double TextHeight = 0.18;
        public double ArrowSize = 0.18;
        public short DecimalPlaces = 4;
        public bool TextInsideHorizontal = true;
        public bool SeparateArrowBlocks;
        public DxfTextStyle TextStyle;
        public Color DimensionLineColor = EntityColor.ByLayer;
        public Color TextColor = EntityColor.ByLayer;
        public DxfBlock ArrowBlock;
        public DxfBlock FirstArrowBlock;
        public DxfBlock SecondArrowBlock;

        public DxfDimensionStyle(DxfModel model, string name)
        {
            Name = name;
        }
    }
}
