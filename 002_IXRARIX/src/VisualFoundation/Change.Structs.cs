/*
 * Records a switch of graphic mode as a window-category change, keeping both the new and the
 * replaced mode.
 */
using IXRARIX;
using IXRARIX.UI.Graphics;

namespace IXRARIX.VisualFoundation
{
    public class ViewTypeChange : Data.Change
    {
        public readonly GraphicMode Mode;
        public readonly GraphicMode PreviousMode;
        /// <summary>
        /// The new mode comes first and the old one second, so swapping the arguments records the
        /// change backwards.
        /// </summary>
        public ViewTypeChange(GraphicMode mode, GraphicMode previous) : base(Data.ChangeType.Window)
        {
            Mode = mode;
            PreviousMode = previous;
        }
    }
}
