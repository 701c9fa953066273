using System.Linq;
using IXRARIX.Data.Materials;

namespace IXRARIX.UI.Dialogs.Materials
{
    /// <summary>
    /// Picks a material of the material database.
    /// </summary>
    public static class MaterialDialog
    {
        /// <summary>
        /// Any material the program uses; null when cancelled.
        /// </summary>
        public static Material Show(Material current)
            => Pick("Material", MaterialDatabase.DB.Materials.Where(CustomMaterialDialog.ProgramMaterials), current);

        /// <summary>
        /// A concrete material; null when cancelled.
        /// </summary>
        public static Material ShowConcrete(Material current)
            => Pick("Concrete Material", MaterialDatabase.DB.Materials.OfType<Concrete>(), current);

        private static Material Pick(string title, System.Collections.Generic.IEnumerable<Material> materials, Material current)
        {
            var list = materials.ToList();
            var chosen = list.FirstOrDefault(m => m.Path == (current ?? CustomMaterialDialog.DefaultMaterial)?.Path);
            return DialogLayout.Pick(title, list, m => m.Path, chosen);
        }
    }
}
