using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using IXRARIX.UI.Filters;

namespace IXRARIX.UI.Graphics
{
	/// <summary>
	/// A group of visuals and child layers that shows or hides as a whole. A layer may follow a
	/// boolean property of a view filter (e.g. ShowColumnLines): it watches the filter and, when
	/// that property changes, joins or leaves its parent; any other filter change makes its
	/// visuals check their own visibility again. Visuals show in Children only while visible.
	/// </summary>
	public class GraphicObjectLayer : ModelVisual3D
	{
		/// <summary>
		/// How visuals are drawn. The other names stand for the picture and line views under the
		/// names the visuals use for them.
		/// </summary>
		public enum DrawingQualityType
		{
			LINE_VIEW_QUALITY,
			PICTURE_VIEW_QUALITY,
			TRANSPARENT_LINE_VIEW_QUALITY,
			TRANSPARENT_PICTURE_VIEW_QUALITY,
			FLAT_LINE_VIEW_QUALITY = LINE_VIEW_QUALITY,
			MATERIAL_QUALITY = PICTURE_VIEW_QUALITY,
			FULL_VIEW_QUALITY = PICTURE_VIEW_QUALITY,
			HIGH_PICTURE_VIEW_QUALITY = PICTURE_VIEW_QUALITY
		}

		/// <summary>
		/// Every child layer, shown or not.
		/// </summary>
		protected readonly List<GraphicObjectLayer> mAllChildLayers = new List<GraphicObjectLayer>();

		private readonly List<BaseVisual3D> mVisuals = new List<BaseVisual3D>();
		private readonly INotifyPropertyChanged mFilter;
		private readonly string mVisibleProperty;

		public GraphicObjectLayer()
		{
		}

		public GraphicObjectLayer(string name, INotifyPropertyChanged filter, string visibleProperty, GraphicObjectLayer parent)
		{
			Name = name;
			Parent = parent;
			mFilter = filter;
			mVisibleProperty = visibleProperty;
			if (mFilter != null)
				mFilter.PropertyChanged += Filter_PropertyChanged;
		}

		public string Name { get; }

		public new GraphicObjectLayer Parent { get; }

		/// <summary>
		/// The filter's property when the layer follows one, and the parent's visibility.
		/// </summary>
		public virtual bool Visible
		{
			get
			{
				if (Parent != null && !Parent.Visible)
					return false;
				if (mFilter == null || string.IsNullOrEmpty(mVisibleProperty))
					return true;
				PropertyInfo info = mFilter.GetType().GetProperty(mVisibleProperty);
				return info == null || !(info.GetValue(mFilter) is bool shown) || shown;
			}
		}

		public DrawingQualityType DrawingQuality
		{
			get
			{
				if (mFilter is IBaseFilter f)
					return f.DrawingQuality == GraphicQuality.PICTURE_VIEW ? DrawingQualityType.PICTURE_VIEW_QUALITY : DrawingQualityType.LINE_VIEW_QUALITY;
				return Parent?.DrawingQuality ?? DrawingQualityType.LINE_VIEW_QUALITY;
			}
		}

		public IReadOnlyList<GraphicObjectLayer> ChildLayers => mAllChildLayers;

		/// <summary>
		/// The visuals that belong here, shown or hidden.
		/// </summary>
		public IReadOnlyList<BaseVisual3D> AllVisuals
		{
			get
			{
				mVisuals.RemoveAll(v => !v.IsLive);
				return mVisuals.ToList();
			}
		}

		internal void Register(BaseVisual3D visual)
		{
			if (!mVisuals.Contains(visual))
				mVisuals.Add(visual);
		}

		internal void Unregister(BaseVisual3D visual)
		{
			mVisuals.Remove(visual);
		}

		public void AddChildLayer(GraphicObjectLayer layer)
		{
			if (!mAllChildLayers.Contains(layer))
				mAllChildLayers.Add(layer);
			layer.UpdateLayerVisibility();
		}

		/// <summary>
		/// Joins the parent's children while visible and leaves them when not.
		/// </summary>
		public void UpdateLayerVisibility()
		{
			if (Parent == null)
				return;
			bool shown = Parent.Children.Contains(this);
			if (Visible && Parent.mAllChildLayers.Contains(this))
			{
				if (!shown)
				{
					if (VisualTreeHelper.GetParent(this) is ModelVisual3D old)
						old.Children.Remove(this);
					Parent.Children.Add(this);
				}
			}
			else if (shown)
			{
				Parent.Children.Remove(this);
			}
		}

		public List<BaseVisual3D> VisibleVisualObjects()
		{
			return Children.OfType<BaseVisual3D>().ToList();
		}

		/// <summary>
		/// Brings this layer, its visuals and its child layers in line with the filter.
		/// </summary>
		public void UpdateFilterVisiblity(IBaseFilter filter)
		{
			UpdateLayerVisibility();
			foreach (var v in AllVisuals)
				v.UpdateFilterVisibility();
			foreach (var child in mAllChildLayers.ToList())
				child.UpdateFilterVisiblity(filter);
		}

		/// <summary>
		/// Takes every visual off this layer and its child layers.
		/// </summary>
		public void RemoveAllVisuals()
		{
			foreach (var v in Children.OfType<BaseVisual3D>().ToList())
				Children.Remove(v);
			mVisuals.Clear();
			foreach (var child in mAllChildLayers)
				child.RemoveAllVisuals();
		}

		/// <summary>
		/// Rebuilds every visual here and in the child layers.
		/// </summary>
		public void UpdateModelElements()
		{
			foreach (var v in AllVisuals)
				v.Update();
			foreach (var child in mAllChildLayers.ToList())
				child.UpdateModelElements();
		}

		public void UpdateDesignElements()
		{
			UpdateModelElements();
		}

		/// <summary>
		/// Recolours the visuals here and in the child layers.
		/// </summary>
		public void UpdateMaterials()
		{
			foreach (var v in AllVisuals)
				v.UpdateSelection();
			foreach (var child in mAllChildLayers.ToList())
				child.UpdateMaterials();
		}

		/// <summary>
		/// Stops listening to the filter.
		/// </summary>
		public void UnsubscribeAllHandlers()
		{
			if (mFilter != null)
				mFilter.PropertyChanged -= Filter_PropertyChanged;
		}

		private void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			visiblePropertyChanged(sender, e);
		}

		/// <summary>
		/// The layer's own property shows or hides the layer and its visuals; a change of view
		/// quality rebuilds the visuals; any other change lets each visual check itself again.
		/// </summary>
		protected virtual void visiblePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == mVisibleProperty)
			{
				UpdateLayerVisibility();
				foreach (var v in AllVisuals)
					v.UpdateFilterVisibility();
			}
			else if (e.PropertyName == "DrawingQuality" || e.PropertyName == "PictureView")
			{
				foreach (var v in AllVisuals)
					v.Update();
			}
			else
			{
				foreach (var v in AllVisuals)
					v.UpdateFilterVisibility();
			}
		}
	}
}
