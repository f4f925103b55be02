/*
 * Holds one dimension record and converts it to and from the model's aligned or linear dimensions.
 * CreateLine flips each y against ylim, turns rotation from radians to degrees and stores the
 * model layer index plus one. CreateEntity flips y back against data.YLIM and passes Layer to
 * getlayer as it is. layerazalt takes one off Layer.
 */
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
        /// <summary>
        /// 1 for a linear (rotated) dimension; left at 0 for an aligned one.
        /// </summary>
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
        /// Accepts any aligned dimension; a linear one, which derives from it, also gets DimType 1
        /// and its rotation. Example: with ylim 297, a start point at y 50 is stored as 247, and a
        /// rotation of pi/2 as 90. Text height and arrow size are the override values times the
        /// style's ScaleFactor.
        /// </summary>
        public static Dim CreateLine(DxfModel model, DxfDimension.Aligned dimension,double ylim)
        {
            Dim dim = new Dim();

            dim.StartX=(float)dimension.ExtensionLine1StartPoint.X;
            dim.StartY = (float)(ylim - dimension.ExtensionLine1StartPoint.Y);
            dim.EndX = (float)dimension.ExtensionLine2StartPoint.X;
            dim.EndY = (float)(ylim - dimension.ExtensionLine2StartPoint.Y);
            dim.LineX = (float)dimension.DimensionLineLocation.X;
            dim.LineY = (float)(ylim - dimension.DimensionLineLocation.Y);
            dim.ScaleFactor = (float)dimension.DimensionStyleOverrides.LinearScaleFactor;
            dim.Layer = (short)(model.Layers.IndexOf(dimension.Layer) + 1);
            dim.TextH =(float) (dimension.DimensionStyleOverrides.TextHeight*dimension.DimensionStyle.ScaleFactor);
            dim.DimText =(float) dimension.GetMeasurement();

            if (dimension is DxfDimension.Linear linear)
            {
                dim.Rotation =(float) (linear.Rotation * 180/System.Math.PI);
                dim.DimType = 1;
            }
            else
            {
                dim.Rotation = 0;
                dim.DimLength = 0;
            }

            dim.ArrowSize = (float)(dimension.DimensionStyleOverrides.ArrowSize * dimension.DimensionStyle.ScaleFactor);
            dim.DimLength =(float) dimension.GetMeasurement();
            return dim;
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
            DxfDimension.Aligned dimension;
            if (DimType == 1)
            {
                // Degrees are turned back to radians for the library.
                dimension = new DxfDimension.Linear { Rotation = Rotation * System.Math.PI / 180 };
            }
            else
            {
                dimension = new DxfDimension.Aligned();
            }
            dimension.ExtensionLine1StartPoint = new Point3D(StartX, data.YLIM - StartY, 0);
            dimension.ExtensionLine2StartPoint = new Point3D(EndX, data.YLIM - EndY, 0);
            dimension.DimensionLineLocation = new Point3D(LineX, data.YLIM - LineY, 0);
            dimension.DimensionStyle = model.CurrentDimensionStyle;
            // getlayer makes a negative Layer positive and sends an out-of-range one to model
            // layer 0.
            dimension.Layer = helper.getlayer(model, Layer);
            model.Entities.Add(dimension);
            return dimension;
        }
    }
}
