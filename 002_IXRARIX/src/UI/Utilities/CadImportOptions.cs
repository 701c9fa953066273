using IXRARIX.Data.Materials;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The fixed choices for importing a CAD drawing: the scale from file coordinates to internal
    /// units, segments per arc, whether to centre the drawing at the origin, and the material.
    /// </summary>
    public class CadImportOptions
    {
        public CadImportOptions(double scale, int arcDivisions, bool centerAtOrigin, Material material)
        {
            Scale = scale;
            ArcDivisions = arcDivisions;
            CenterAtOrigin = centerAtOrigin;
            Material = material;
        }

        public double Scale { get; }
        public int ArcDivisions { get; }
        public bool CenterAtOrigin { get; }
        public Material Material { get; }
    }
}
