/*
 * Design-graphics layer classes that all derive from GraphicObjectLayer; the pile, pier and mesh
 * layers rebuild their design elements through UpdateDesignElements whenever their filter raises a
 * property change, while the group layer's handler does nothing with it.
 */
using System.ComponentModel;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data.Design;

namespace IXRARIX.VisualFoundation.Graphics
{
    public partial class PileDesignLayer : GraphicObjectLayer
    {
        /// <summary>
        /// Rebuilds on any filter property, since e.PropertyName is not checked.
        /// </summary>
        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDesignElements();
        }
    }
    public partial class GroupDesignLayer : GraphicObjectLayer
    {
        /// <summary>
        /// Readonly, so it can only be assigned in a constructor or field initializer.
        /// </summary>
        public readonly GraphicObjectLayer BraceGroup;

        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
    public partial class PierDesignLayer : GraphicObjectLayer
    {
        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDesignElements();
        }
    }
    public partial class MeshDesignLayer : GraphicObjectLayer
    {
      
        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDesignElements();
        }
    }
    public partial class PunchingDesignLayer : GraphicObjectLayer
    {
            
    }
}
