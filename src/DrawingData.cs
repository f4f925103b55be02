namespace zalraria
{
    /// <summary>
    /// The .dww file header, field for field in the order DwwReader.Read reads it. Each count is
    /// the last record index, leaving out the empty record at index 0.
    /// </summary>
    public struct DrawingData
    {
        public int Dimsa;
        public int LINSA;
        public int TEXSA;
        public int DAISA;
        public int ARCSA;
        public int LAYERSA;
        public float XLIM;
        public float YLIM;
        public int FontTyp;
        public int DwgUnit;
        public float APLOL;
        public int DwgDxfOps;
        public int DwgVerOps;
    }
}
