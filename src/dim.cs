using System;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Math.Geometry;
using Mat = WW.Math.Matrix4D;
namespace zalraria
{
    public struct Dim
    {
        public byte DimType;
        public float StartX;
        public float StartY;
        public float EndX;
        public float EndY;
        public float LineX;
        public float LineY;
        public float ScaleFactor;
        public short Layer;
        public float DimText;
        public float Rotation;
        public float ArrowSize;
        public float DimLength;
        public float TextH;
        /// <summary>
        /// Builds a record from an aligned or linear dimension, with y flipped against ylim. Layer
        /// is stored one above the model index, and layerazalt subtracts that one again.
        /// </summary>
        public static Dim CreateLine(DxfModel model, DxfDimension.Aligned line,double ylim)
        {
            Dim temp = new Dim();

            temp.StartX=(float)line.ExtensionLine1StartPoint.X;
            temp.StartY = (float)(ylim - line.ExtensionLine1StartPoint.Y);
            temp.EndX = (float)line.ExtensionLine2StartPoint.X;
            temp.EndY = (float)(ylim - line.ExtensionLine2StartPoint.Y);
            temp.LineX = (float)line.DimensionLineLocation.X;
            temp.LineY = (float)(ylim - line.DimensionLineLocation.Y);
            temp.ScaleFactor = (float)line.DimensionStyleOverrides.LinearScaleFactor;
            temp.Layer = (short)(model.Layers.IndexOf(line.Layer) + 1);
            // Text height and arrow size are multiplied by the style ScaleFactor to give drawing
            // units.
            temp.TextH =(float) (line.DimensionStyleOverrides.TextHeight*line.DimensionStyle.ScaleFactor);
            temp.DimText =(float) line.GetMeasurement();

            if (line is DxfDimension.Linear linear)
            {
                // Radians are converted to degrees. Only linear dimensions get DimType 1; aligned
                // ones keep 0.
                temp.Rotation =(float) (linear.Rotation * 180/System.Math.PI);
                temp.DimType = 1;
            }
            else
            {
                temp.Rotation = 0;
                temp.DimLength = 0;
            }

            temp.ArrowSize = (float)(line.DimensionStyleOverrides.ArrowSize * line.DimensionStyle.ScaleFactor);
            // In both branches DimLength ends up equal to the measured value.
            temp.DimLength =(float) line.GetMeasurement();
            return temp;
        }

        public void layerazalt()
        {
            Layer -= 1;
        }

        /// <summary>
        /// Reverses CreateLine: y is flipped back with data.YLIM, and DimType 1 gives a linear
        /// dimension turned by Rotation degrees. The look and scale come from the model's current
        /// dimension style.
        /// </summary>
        public DxfEntity CreateEntity(DxfModel model, DrawingData data)
        {
            DxfDimension.Aligned temp;
            if (DimType == 1)
            {
                temp = new DxfDimension.Linear { Rotation = Rotation * System.Math.PI / 180 };
            }
            else
            {
                temp = new DxfDimension.Aligned();
            }
            temp.ExtensionLine1StartPoint = new Point3D(StartX, data.YLIM - StartY, 0);
            temp.ExtensionLine2StartPoint = new Point3D(EndX, data.YLIM - EndY, 0);
            temp.DimensionLineLocation = new Point3D(LineX, data.YLIM - LineY, 0);
            temp.DimensionStyle = model.CurrentDimensionStyle;
            temp.Layer = helper.getlayer(model, Layer);
            model.Entities.Add(temp);
            return temp;
        }
    }
}
