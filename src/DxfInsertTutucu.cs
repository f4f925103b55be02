/*
 * Plain holder pairing a DxfInsert with a Matrix4D; it has no behaviour of its own.
 */
using System;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Math;
using WW.Math.Geometry;
using Mat = WW.Math.Matrix4D;

namespace zalraria
{
    public class DxfInsertTutucu
    {
        public DxfInsert insert;
        public Matrix4D Topmatrix;

    }
}
