using System.Linq;
using IXRARIX.Data.Shapes.Database;

namespace IXRARIX.UI.Dialogs.Shapes
{
    /// <summary>
    /// Picks a section of the shape database.
    /// </summary>
    public static class ShapeDialog
    {
        /// <summary>
        /// The chosen section; null when cancelled.
        /// </summary>
        public static DB_Base Show(DB_Base current)
        {
            var shapes = ShapeDatabase.DB.Shapes;
            return DialogLayout.Pick("Database Section", shapes, s => s.Name, shapes.FirstOrDefault(s => current != null && s.IsSameShape(current)));
        }
    }
}
