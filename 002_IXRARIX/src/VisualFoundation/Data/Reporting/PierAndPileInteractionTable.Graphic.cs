using System.Collections.Generic;
using System.Windows.Media.Imaging;
using IXRARIX.Data.Report;
using IXRARIX.Design.Members.Concrete.Column;

namespace IXRARIX.VisualFoundation.Data.Reporting
{
    /// <summary>
    /// Draws the interaction diagram of a pier or pile, named name, with its demands.
    /// </summary>
    public delegate BitmapSource PlottingFunc(string name, InteractionDiagram interaction, IEnumerable<InteractionDemand> demands);

    public partial class PierAndPileInteraction
    {
        private partial class Graphic
        {
            /// <summary>
            /// The interaction diagram of one pier or pile, a sub-table of the parent table and as
            /// wide as it.
            /// </summary>
            public Graphic(PierAndPileInteraction parent, string name, ConcreteColumnCheck check)
                : base(name + " Interaction Diagram", GetIt(name, check), parent.WidthType)
            {
                ParentTable = parent;
            }
        }
    }
}
