/*
 * Layers for model piers, piles and column lines, all deriving from GraphicObjectLayer; the pier
 * and pile layers rebuild their model elements on any filter property change, and the column line
 * layer subscribes to the shared design filter but ignores its changes.
 */
using System.ComponentModel;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation.Graphics
{
    #region ModelLayers
    
    public partial class PierLayer : GraphicObjectLayer
    {
        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateModelElements();
        }
    }
    public partial class PileLayer : GraphicObjectLayer
    {
        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateModelElements();
        }
    }
    #endregion

    public class ColumnLineLayer : GraphicObjectLayer
    {

        public ColumnLineLayer(GraphicObjectLayer parent, VisualFoundation.DesignFilter filter)
            : base("Column Line Layer", filter, nameof(VisualFoundation.DesignFilter.ShowColumnLines), parent)
        {
            // Subscribes to the static DesignFilter.Filter instance rather than the filter
            // argument, so while subscribed the static event keeps this layer reachable.
            VisualFoundation.DesignFilter.Filter.PropertyChanged += Filter_PropertyChanged;
        }

        private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
