/*
 * Exposes a PlotBase's display settings as properties a PropertyGrid can edit. Each getter reads
 * the wrapped plot, and each setter writes to it only when the value differs. The grid gets
 * dropdown labels for the two enum properties through EnumConverter. A read-only property shown as
 * a dialog control leads through ShowDialog to the plot's customize dialog. Visibility and change
 * notification pass straight to the base class.
 */
using Gigasoft.ProEssentials;
using Gigasoft.ProEssentials.Enums;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.UI.Graphics.Plotting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using static IXRARIX.UI.Graphics.Plotting.PlotBase;

namespace IXRARIX.VisualFoundation.Graphics
{
    /// <summary>
    /// This class wraps a PlotBase class to provide supporting properties for use with a PropertyGrid. The 
    /// UI class shadows the view class to provide simpler or more explicit property accessors that are 
    /// more directly displayed by the PropertyGrid than those provided by the View class.
    /// </summary>
    public class UIPlot : UIObject
    {
        private PlotBase mView;

        /// <summary>
        /// Display labels for the grid's dropdown, mapped to GridStyle values; EnumConverter
        /// returns this map when the property name is "GridLines".
        /// </summary>
        private Dictionary<string, Enum> mGridLinesMap = new Dictionary<string, Enum>
        {
            { "Thin", GridStyle.Thin },
            { "Thick", GridStyle.Thick },
            { "Dotted", GridStyle.Dotted },
            { "Dashed", GridStyle.Dashed }
        };

        /// <summary>
        /// Labels for Shadows; "3D" maps to DataShadows._3D because a C# identifier cannot begin
        /// with a digit.
        /// </summary>
        private Dictionary<string, Enum> mPlotShadowMap = new Dictionary<string, Enum>()
        {
            { "None", DataShadows.None },
            { "Shadow", DataShadows.Shadow },
            { "3D", DataShadows._3D }
        };

        public UIPlot(PlotBase view)
        {
            // The view must be supplied; every property accessor below dereferences mView without
            // its own null check.
            Debugging.AssertObject(view, "null view in UIPlot");
            mView = view;
        }


        [Description("Should key data points be labeled?"), Category("Graph Details"), DisplayName("Annotations")]
        public bool Annotations
        {
            get { return mView.Annotations; }
            set
            {
                // Comparing before assigning keeps an unchanged value from reaching the plot's
                // setter; the same pattern repeats in the setters below.
                if (mView.Annotations != value)
                {
                    mView.Annotations = value;
                }
            }
        }


        [DisplayName("Data Points"), Category("Graph Details"), Description("Should data points have symbols displayed?")]
        public bool DataPoints
        {
            get { return mView.DataPoints; }
            set
            {
                if (mView.DataPoints != value)
                {
                    mView.DataPoints = value;
                }
            }
        }


        [Description("What type of grid lines should be used?"), Category("Graph Details"), DisplayName("Grid Lines")]
        public GridStyle GridLines
        {
            get { return mView.GridLines; }
            set
            {
                if (mView.GridLines != value)
                {
                    mView.GridLines = value;
                }
            }
        }


        [Category("Graph Details"), Description("What type of shadows should be used?"), DisplayName("Shadows")]
        public DataShadows Shadows
        {
            get { return mView.Shadows; }
            set
            {
                if (mView.Shadows != value)
                {
                    mView.Shadows = value;
                }
            }
        }


        [Description("Change specific graph format information like colors and fonts as well as the basic type of plot used."), Category("Graph Details"), 
         DisplayName("Details Dialog"), DialogControl()]
        public string CustomizeDialog
        {
            // Fixed text shown in the grid cell; with no setter, editing happens through
            // ShowDialog rather than by assigning a value.
            get { return "Customize"; }
        }


        public override void ShowDialog(string propertyName)
        {
            // The name must match exactly, e.g. "CustomizeDialog"; any other name, or a null view,
            // does nothing.
            if (propertyName == "CustomizeDialog" && mView != null)
            {
                mView.DoCustomizeDialog();
            }
        }


        /// <summary>
        /// Returns null for every other property, e.g. "Annotations", so only GridLines and Shadows
        /// get label maps.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "GridLines")
            {
                return mGridLinesMap;
            }

            if (propertyName == "Shadows")
            {
                return mPlotShadowMap;
            }

            return null;
        }


        /// <summary>
        /// Adds no rule of its own; each property and category is as visible as the base class
        /// decides.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            return base.Visible(propertyName, categoryName);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }
    }
}
