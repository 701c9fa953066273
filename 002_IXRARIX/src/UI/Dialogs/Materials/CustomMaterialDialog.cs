using System;
using IXRARIX.Data.Materials;

namespace IXRARIX.UI.Dialogs.Materials
{
    /// <summary>
    /// The program's material choices: the material offered when none is chosen yet, and which
    /// materials of the database the program can use.
    /// </summary>
    public static class CustomMaterialDialog
    {
        internal static Material DefaultMaterial { get; private set; }

        internal static Func<Material, bool> ProgramMaterials { get; private set; } = m => true;

        public static void SetProgramMaterialDefaults(Material defaultMaterial, Func<Material, bool> programMaterials)
        {
            DefaultMaterial = defaultMaterial;
            ProgramMaterials = programMaterials;
        }
    }
}
