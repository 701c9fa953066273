/*
 * Presents one AreaLoad in a property inspector, with categories, display names and units for each
 * field. Getters read straight from the wrapped load, and setters never write to it. Instead, each
 * setter clears the pending template and, when the new value differs, stores an edited copy of the
 * load as Template. A caller reads Template after a set to get the proposed edit and calls
 * ResetTemplate to drop it. Visible picks which properties appear for the load's shape and
 * pressure distribution, and EnumConverter supplies display labels for the two enum properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Core.Units;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    [DisplayName("Area Load")]
    public class UIAreaLoad : UIObject
    {
        /// <summary>
        /// The load on display. Every getter reads from it, and no setter assigns to it, so it
        /// stays unchanged until the caller acts on Template.
        /// </summary>
        AreaLoad mOriginal;
        /// <summary>
        /// The edited copy produced by the most recent setter. It is null after construction, after
        /// ResetTemplate, and after a set that was blocked or changed nothing. Each setter copies
        /// from mOriginal, not from this field, so a second set replaces the first edit instead of
        /// adding to it.
        /// </summary>
        AreaLoad mTemplate;
        /// <summary>
        /// The `as` cast leaves this null when the load's parent is not a ServiceCase.
        /// </summary>
        ServiceCase mParentServiceCase;

        /// <summary>
        /// orig must not be null, because orig.Parent is dereferenced here and would throw a
        /// NullReferenceException.
        /// </summary>
        public UIAreaLoad(AreaLoad orig) : base()
        {
            mOriginal = orig;
            // No edit is pending for a freshly built wrapper.
            mTemplate = null;

            mParentServiceCase = orig.Parent as ServiceCase;

        }


        [Category("Load Definition")]
        [DisplayName("Load Type")]
        [Description("The type of area load.")]

        public AreaLoad.AreaLoadType Type
        {
            get
            {
                return mOriginal.Type;
            }
        }

        [Category("Load Definition")]
        [DisplayName("Pressure Type")]
        [Description("The type of pressure to apply.")]
        public AreaLoad.PressureType LoadType
        {
            get
            {
                return mOriginal.PressureLoadType;
            }
            set
            {    
                // Clearing first means a refused change below leaves no stale edit from an earlier
                // set.
                mTemplate = null;
                // For a full boundary load the setter returns with Template null, so a caller sees
                // no pending edit and nothing changes.
                if (mOriginal.IsFullBoundaryLoad)
                {
                    // Do not allow the user to change a full boundary load.
                    return;
                }
                    // No equality check comes first, so even picking the current pressure type
                    // produces a template copy.
                    mTemplate = new AreaLoad(mOriginal);
                    mTemplate.PressureLoadType = value;
            }
        }

        [Category("Load Definition")]
        [DisplayName("Full Boundary Total")]
        [Description("Full boundary load pressure")]
        [Units(IXRARIX.Core.Units.ETUnit.FORCE_UNIT)]
        public double FullBoundaryLoadDescription
        {
            get
            {
                // Computed by the load on each read and never cached here, so it follows any
                // changes to the wrapped load.
                return mOriginal.CalculateResultant();
            }
        }
        
       
        [Category("Load Magnitude")]
        [DisplayName("Uniform Pressure")]
        [Description("Uniform Z-direction pressure for this load.  Use negative value for downward gravity loads and positive value for uplift loads.")]
        [Units(IXRARIX.Core.Units.ETUnit.PRESSURE_UNIT)]
        public double InspectorW
        {
            get
            {
                return this.mOriginal.StartPressure;
            }
            set
            {
                mTemplate = null;

                // An unchanged value, as judged by DoubleUtility.Equals, leaves Template null so
                // the caller can tell nothing is pending.
                if (!DoubleUtility.Equals(value, this.mOriginal.StartPressure))
                {
                    mTemplate = new AreaLoad(mOriginal);
                    // Start and end are set together so a uniform pressure has the same value at
                    // both ends of the copy.
                    this.mTemplate.StartPressure = value;
                    this.mTemplate.EndPressure = value;
                } 
            }
        } // end of InspectorW


        [Category("Load Magnitude")]
        [DisplayName("Starting Pressure")]
        [Description("Z-direction pressure for this load at its start.  Use negative value for downward gravity loads and positive value for uplift loads.")]
        [Units(IXRARIX.Core.Units.ETUnit.PRESSURE_UNIT)]
        public double InspectorWStart
        {
            get
            {
                return this.mOriginal.StartPressure;
            }
            set
            {
                mTemplate = null;

                if (!DoubleUtility.Equals(value, this.mOriginal.StartPressure))
                {
                    mTemplate = new AreaLoad(mOriginal);
                    // Only the start value changes, so start and end can differ and the pressure
                    // varies along the load. These fields are shown only for non-uniform pressure
                    // types.
                    this.mTemplate.StartPressure = value;
                }

            }

        } // end of InspectorWStart

        [Category("Load Magnitude")]
        [DisplayName("Ending Pressure")]
        [Description("Z-direction pressure for this load at its end.  Use negative value for downward gravity loads and positive value for uplift loads.")]
        [Units(IXRARIX.Core.Units.ETUnit.PRESSURE_UNIT)]
        public double InspectorWEnd
        {
            get
            {
                return this.mOriginal.EndPressure;
            }
            set
            {
                mTemplate = null;

                if (!DoubleUtility.Equals(value, this.mOriginal.EndPressure))
                {
                    mTemplate = new AreaLoad(mOriginal);
                    // Only the end value changes, which leaves the start pressure of the copy as
                    // it was in the original.
                    this.mTemplate.EndPressure = value;
                }
            }

        } // end of InspectorWEnd

        [Category("Load Location")]
        [DisplayName("Starting Coordinate")]
        [Description("Coordinate for this load's start.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public double InspectorXStart
        {
            // Read-only: the start and end coordinates come from the load and cannot be edited
            // through this wrapper.
            get
            {
                return this.mOriginal.Start;
            }
        }

        [Category("Load Location")]
        [DisplayName("Ending Coordinate")]
        [Description("Coordinate for this load's end.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT)]
        public double InspectorXEnd
        {
            get
            {
                return this.mOriginal.End;
            }
        }

        [Category("Overturning Load")]
        [DisplayName("Moment X")]
        [Description("The net overturning moment to apply with this pressure about the global X axis.")]
        [Units(IXRARIX.Core.Units.ETUnit.MOMENT_UNIT)]
        public double InspectorOverturningMomentX
        {
            get
            {
                return this.mOriginal.Mx;
            }
            set
            {
                mTemplate = null;

                // The moment is compared and copied on its own, leaving the pressures and geometry
                // of the copy as they were.
                if (!DoubleUtility.Equals(value, this.mOriginal.Mx))
                {
                    mTemplate = new AreaLoad(mOriginal);
                    this.mTemplate.Mx = value;
                }
            }

        } // end of InspectorOverturningMomentX

        [Category("Overturning Load")]
        [DisplayName("Moment Y")]
        [Description("The net overturning moment to apply with this pressure about the global Y axis.")]
        [Units(IXRARIX.Core.Units.ETUnit.MOMENT_UNIT)]
        public double InspectorOverturningMomentY
        {
            get
            {
                return this.mOriginal.My;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.mOriginal.My))
                {
                    mTemplate = new AreaLoad(mOriginal);
                    this.mTemplate.My = value;
                }
            }
        } // end of InspectorOverturningMomentY

        [Category("Size")]
        [DisplayName("Load Area")]
        [Description("Net area of the load")]
        [Units(IXRARIX.Core.Units.ETUnit.AREA_LARGE_UNIT)]
        public double LoadArea
        {
            get
            {
                return this.mOriginal.LoadArea;
            }
        }

        [Category("Size")]
        [DisplayName("Radius")]
        [Description("Radius to the outter edge of this load.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Radius
        {
            get
            {
                return this.mOriginal.Radius;
            }
            set
            {
                mTemplate = null;

                // Radius is used by circles and rings and also drives SectionWidth and
                // SectionHeight for those shapes.
                if (!DoubleUtility.Equals(value, this.mOriginal.Radius))
                {
                    mTemplate = new AreaLoad(mOriginal);
                    this.mTemplate.Radius = value;
                }
            }

        } // end of Radius

        [Category("Size")]
        [DisplayName("Width-X")]
        [Description("Width of this load in the X direction.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Width
        {
            get
            {
                return this.mOriginal.Width;
            }
            set
            {
                mTemplate = null;

                // Width is the X extent that SectionWidth returns for shapes other than circles
                // and rings.
                if (!DoubleUtility.Equals(value, this.mOriginal.Width))
                {
                    mTemplate = new AreaLoad(mOriginal);
                    this.mTemplate.Width = value;
                }
            }

        } // end of Width

        [Category("Size")]
        [DisplayName("Width-Y")]
        [Description("Width of this load in the Y direction.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Height
        {
            get
            {
                return this.mOriginal.Height;
            }
            set
            {
                mTemplate = null;
                // Height is the Y extent that SectionHeight returns for shapes other than circles
                // and rings.
                if (!DoubleUtility.Equals(value, this.mOriginal.Height))
                {
                    mTemplate = new AreaLoad(mOriginal);
                    this.mTemplate.Height = value;
                }
            }

        } // end of Height

        [Category("Size")]
        [DisplayName("Thickness")]
        [Description("The thickness of this tube or ring.")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Thickness
        {
            get
            {
                return this.mOriginal.Thickness;
            }
            set
            {
                mTemplate = null;

                if (!DoubleUtility.Equals(value, this.mOriginal.Thickness))
                {
                    mTemplate = new AreaLoad(this.mOriginal);
                    this.mTemplate.Thickness = value;
                }
            }

        } // end of Thickness

        [Category("Location")]
        [DisplayName("X Center")]
        [Description("X coordiate of the center of this load.")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double CenterX
        {
            get
            {
                return this.mOriginal.Center.X;
            }
            set
            {
                mTemplate = null;

                // The change is compared against the current center so an unchanged X leaves
                // Template null.
                if (!DoubleUtility.Equals(value, this.mOriginal.Center.X))
                {
                    mTemplate = new AreaLoad(this.mOriginal);
                    // A new Point3D seeded from the current center carries over the other
                    // coordinates, so only X changes.
                    Point3D temp = new Point3D(mOriginal.Center);
                    temp.X = value;
                    this.mTemplate.Center = temp;
                }
            }

        } // end of CenterX

        [Category("Location")]
        [DisplayName("Y Center")]
        [Description("Y coordiate of the center of this load.")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double CenterY
        {
            get
            {
                return this.mOriginal.Center.Y;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.mOriginal.Center.Y))
                {
                    mTemplate = new AreaLoad(this.mOriginal);
                    // Same approach as CenterX: copy the current center, then replace only Y.
                    Point3D temp = new Point3D(mOriginal.Center);
                    temp.Y = value;
                    this.mTemplate.Center = temp;
                }
            }

        } // end of CenterY

        [Category("Location")]
        [DisplayName("Left")]
        [Description("X coordiate of the left edge of this load.")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double Left
        {
            get
            {
                // The left edge is the center minus half the X extent. For example, center X 10
                // with width 4 gives 8, and a circle of radius 3 centered at 10 gives 7.
                return this.mOriginal.Center.X - SectionWidth/2.0;
            }
            set
            {
                mTemplate = null;
                // The comparison uses the computed edge, not a stored field, because the edges
                // exist only as values derived from center and size.
                if (!DoubleUtility.Equals(value, this.Left))
                {
                    mTemplate = new AreaLoad(this.mOriginal);
                    Point3D temp = new Point3D(mOriginal.Center);
                    // Moving an edge shifts the center and keeps the size. For example, setting
                    // Left to 5 with width 4 moves center X to 7, so Right becomes 9.
                    temp.X = value + SectionWidth/2.0;
                    this.mTemplate.Center = temp;
                }
            }
        } // end of Left

        [Category("Location")]
        [DisplayName("Right")]
        [Description("X coordinate of the right edge of this load.")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double Right
        {
            get
            {
                // Example: center X 10 and width 4 put the right edge at 12.
                return this.mOriginal.Center.X + SectionWidth/2.0;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.Right))
                {
                    mTemplate = new AreaLoad(this.mOriginal);
                    Point3D temp = new Point3D(mOriginal.Center);
                    // For example, setting Right to 12 with width 4 puts center X at 10. The load
                    // is moved, not resized.
                    temp.X = value - SectionWidth/2.0;
                    this.mTemplate.Center = temp;
                }
            }
        } // end of Right

        [Category("Location")]
        [DisplayName("Top")]
        [Description("Y coordiate of the top edge of this load.")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double Top
        {
            get
            {
                // The top edge is the center plus half the Y extent, so Y grows toward Top. For
                // example, center Y 5 and height 2 give 6.
                return this.mOriginal.Center.Y + SectionHeight/2.0;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.Top))
                {
                    mTemplate = new AreaLoad(this.mOriginal);
                    Point3D temp = new Point3D(mOriginal.Center);
                    // For example, setting Top to 8 with height 2 moves center Y to 7 and Bottom
                    // to 6.
                    temp.Y = value - SectionHeight/2.0;
                    this.mTemplate.Center = temp;
                }
            }

        } // end of Top

        [Category("Location")]
        [DisplayName("Botom")]
        [Description("Y coordiate of the bottom edge of this load.")]
        [Units(IXRARIX.Core.Units.ETUnit.LENGTH_LARGE_UNIT)]
        public double Bottom
        {
            get
            {
                // Example: center Y 5 and height 2 put the bottom edge at 4.
                return this.mOriginal.Center.Y - SectionHeight/2.0;
            }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(value, this.Bottom))
                {
                    mTemplate = new AreaLoad(this.mOriginal);
                    Point3D temp = new Point3D(mOriginal.Center);
                    // For example, setting Bottom to 0 with height 2 moves center Y to 1.
                    temp.Y = value + SectionHeight/2.0;
                    this.mTemplate.Center = temp;
                }
            }

        } // end of Bottom

        /// <summary>
        /// Browsable(false) keeps this out of the property grid. It gives code access to the
        /// wrapped load itself.
        /// </summary>
        [Browsable(false)]
        public AreaLoad WrappedLoad
        {
            get
            {
                return this.mOriginal;
            }

        } // end of WrappedLoad

       
        /// <summary>
        /// The edit proposed by the last setter, or null when no edit is pending. The caller reads
        /// it right after a set.
        /// </summary>
        [Browsable(false)]
        public AreaLoad Template
        {
            get
            {
                return mTemplate;
            }

        } // end of Template

        /// <summary>
        /// Drops any pending edit, for example once the caller has applied or discarded the
        /// template.
        /// </summary>
        public void ResetTemplate()
        {
            mTemplate = null;
        }

        /// <summary>
        /// The X extent used by the edge properties. Circles and rings use their diameter, so
        /// radius 3 gives 6, and every other shape uses Width.
        /// </summary>
        double SectionWidth
        {
            get
            {
                if (mOriginal.Type == AreaLoad.AreaLoadType.Circle || mOriginal.Type == AreaLoad.AreaLoadType.Ring)
                {
                    return 2.0 * mOriginal.Radius;
                }
                return mOriginal.Width;
            }
        }

        /// <summary>
        /// The Y extent used by Top and Bottom. It equals SectionWidth for circles and rings, and
        /// Height otherwise.
        /// </summary>
        double SectionHeight
        {
            get
            {
                if (mOriginal.Type == AreaLoad.AreaLoadType.Circle || mOriginal.Type == AreaLoad.AreaLoadType.Ring)
                {
                    return 2.0 * mOriginal.Radius;
                }
                return mOriginal.Height;
            }
        }
        /// <summary>
        /// Returns the label-to-value map for the two enum properties, keyed by property name. Any
        /// other name gets null.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
        {
            if (propertyName == "Type")
            {
                return areaLoadTypeMap;
            }
            else if (propertyName == "LoadType")
            {
                return areaPressureLoadTypeMap;
            }

            return null;
        }

        /// <summary>
        /// Maps display labels to pressure types for LoadType. A value missing from this map has no
        /// label to show.
        /// </summary>
        static Dictionary<string, Enum> areaPressureLoadTypeMap =
            new Dictionary<string, Enum>()
            {
                { "Uniform Pressure", AreaLoad.PressureType.Uniform },
                { "Linear Pressure in X", AreaLoad.PressureType.LinearX },
                { "Linear Pressure in Y", AreaLoad.PressureType.LinearY },
            };

        /// <summary>
        /// Maps display labels to shape types for the read-only Type property.
        /// </summary>
        static Dictionary<string, Enum> areaLoadTypeMap =
            new Dictionary<string, Enum>()
            {
                { "Circular Load", AreaLoad.AreaLoadType.Circle },
                { "Rectangular Load", AreaLoad.AreaLoadType.Rectangle },
                { "Full Area", AreaLoad.AreaLoadType.AreaSpecificLoad },
                { "Ring Load", AreaLoad.AreaLoadType.Ring },
                { "Tube Load", AreaLoad.AreaLoadType.Tube },
                { "Full Foundation", AreaLoad.AreaLoadType.AllBoundariesLoad },
            };

        /// <summary>
        /// Decides per property whether it appears, based on the current shape and pressure type of
        /// the wrapped load rather than the template.
        /// </summary>
        public override bool Visible(string propertyName, string categoryName)
        {
            switch (propertyName)
            {
                case "InspectorOverturningMomentY":
                case "InspectorOverturningMomentX":
                    return true;

                case "FullBoundaryLoadDescription":
                    return true;

                // Hidden for full boundary and full foundation loads. For full boundary loads this
                // matches the setter, which refuses the change.
                case "LoadType":
                    if (mOriginal.IsFullBoundaryLoad)
                        return false;
                    return !mOriginal.IsFullFoundationLoad;

                case "Type":
                    return true; // don't hide this one

                case "LoadArea":
                    return true; // don't hide this one

                // InspectorW and the start/end pair are mutually exclusive: a uniform load shows
                // one pressure, and any other type shows start, end and their coordinates.
                case "InspectorW":
                    return mOriginal.PressureLoadType == AreaLoad.PressureType.Uniform;    

                case "InspectorWStart":
                case "InspectorWEnd":
                case "InspectorXStart":
                case "InspectorXEnd":
                    return mOriginal.PressureLoadType != AreaLoad.PressureType.Uniform;    

                // Radius appears only for circles and rings, the same shapes for which
                // SectionWidth and SectionHeight use the diameter.
                case "Radius" :
                    return mOriginal.Type == AreaLoad.AreaLoadType.Circle || mOriginal.Type == AreaLoad.AreaLoadType.Ring;

                case "Width":
                // Both widths appear only for rectangles and tubes.
                case "Height":
                    return mOriginal.Type == AreaLoad.AreaLoadType.Rectangle || mOriginal.Type == AreaLoad.AreaLoadType.Tube;

                case "CenterX":
                case "CenterY":
                case "Top":
                case "Bottom":
                case "Left":
                case "Right":
                    // Center and edge positions are hidden for the two whole-area types and shown
                    // for every other shape.
                    return mOriginal.Type != AreaLoad.AreaLoadType.AllBoundariesLoad &&
                        mOriginal.Type != AreaLoad.AreaLoadType.AreaSpecificLoad;

                case "Thickness":
                    // Thickness applies only to the hollow shapes, rings and tubes.
                    return mOriginal.Type == AreaLoad.AreaLoadType.Ring || mOriginal.Type == AreaLoad.AreaLoadType.Tube;

            }
            // Any property name not listed above trips a debug assertion, then falls back to the
            // base class answer.
            Debugging.AssertCondition(false, "propert in UIAreaLoad");
            return base.Visible(propertyName, categoryName);
        }
    }

}
