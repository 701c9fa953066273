/*
 * Wraps a foundation slab Area so a property grid can edit it without changing the slab until the
 * edit is committed. Each editable setter leaves Original alone and stages a modified copy in
 * Template, so a later edit made before committing replaces the earlier one. Update promotes the
 * staged copy to Original and commits any staged mesh. ClearTemplates drops pending slab and mesh
 * edits and resets the reinforcement view. Visible hides shape fields that do not apply to the
 * current AreaType and hides soil and mesh data for holes, while EnumConverter supplies display
 * labels for the shape type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Engineering;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Management.ViewModels {

    [DisplayName( "Foundation Slab" )]
    public class UIArea : UIObject {

        /// <summary>
        /// The committed slab; every getter reads from it and it is replaced only by Update.
        /// </summary>
        private Area mOriginal;

        /// <summary>
        /// Pending edit, built from Original by a setter, or null when nothing is staged.
        /// </summary>
        private Area mTemplate;
        
        /// <summary>
        /// Child view for the slab's reference point, exposed as Location and read back through
        /// TemplateCenter.
        /// </summary>
        private UILocation mLocation;
        
        private UIMeshSettings mMeshSettings;
        
        private UISlabReinforcement mSlabReinforcement;

        /*****************************************************************************************
         * Constructor 
         *****************************************************************************************/

        public UIArea(Area a)
        {
            // The constructor reads Mesh, Center, Centroid and SlabReinforcement from the area
            // straight away, so it needs a real Area.
            Debugging.AssertObject( a, "area sent to UIArea" );
            Original      = a;
            MeshSettings  = new UIMeshSettings( Original.Mesh );
            // An area with no stored Center falls back to a new Vertex named "Center" at its
            // centroid, so Location always has a point to show.
            Vertex center = Original.Center == null ? new Vertex( "Center", Original.Centroid ) : Original.Center;
            Location      = new UILocation( center, "Center" );
            SlabReinforcement = new UISlabReinforcement( Original.SlabReinforcement );

            // Starts with nothing staged, so Update does nothing to the slab until a setter runs.
            Template      = null;
        }

        [Browsable( false )]
        public Area Original {
            get { return mOriginal; }
            private set { mOriginal = value; }
        }

        [Browsable( false )]
        public Area Template {
            get { return mTemplate; }
            private set { mTemplate = value; }
        }

        /// <summary>
        /// Null when the location view has no staged value or holds something other than a Vertex.
        /// </summary>
        [Browsable( false )]
        public Vertex TemplateCenter => Location.Template as Vertex;

        /*****************************************************************************************
         * Function:    Update
         *****************************************************************************************/

        public void Update()
        {
            // Commits the staged slab, then stages a fresh copy of the new Original, so Template
            // is not null after this branch runs.
            if( Template != null ) {
                Original = Template;
                Template = new Area( Original );
            }

            // Mesh edits are staged separately, so they are committed even when no slab property
            // changed.
            if( MeshSettings.Template != null ) {
                Original.Mesh = MeshSettings.Template;
                // Passes the committed mesh back to the mesh view so it shows the new values.
                MeshSettings.Update( MeshSettings.Template );
            }
        }

        /*****************************************************************************************
         * Function:    ClearTemplates
         *****************************************************************************************/

        public void ClearTemplates()
        {
            Template              = null;
            MeshSettings.Template = null;
            // Reinforcement is reset from Original rather than nulled, so its view matches the
            // committed slab again.
            SlabReinforcement.ResetTemplate(Original.SlabReinforcement);
        }

        [Category( "General" )]
        [Description( "Enter a descriptive name for the footing. Good names make it easier to keep track of results." )]
        public string Name {
            get { return Original.Name; }
            set {
                // Clearing first means writing back the current name leaves nothing staged, and
                // any other pending edit is dropped too.
                Template = null;
                if( value != Name )
                    Template = new Area( Original ) { Name = value };
            }
        }

        [BooleanText( "Yes", "No" )]
        [Category( "General" )]
        [DisplayName( "Hole?" )]
        [Description( "Is this boundary to be treated as a hole?" )]
        public bool IsHole {
            get { return Original.IsHole; }
            set {
                Template = null;
                if( value != IsHole )
                    Template = new Area(Original) { IsHole = value };
            }
        }

        [Category( "Boundary Size & Shape" )]
        [DisplayName( "Shape Type" )]
        [Description( "The shape of the foundation boundary." )]
        public Area.AreaType Type => Original.Type;

        [Category( "Boundary Size & Shape" )]
        [Description( "Hight of the foundation boundary in the global Y direction." )]
        [DisplayName( "Height" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Height {
            get { return Original.Height; }
            set {
                // For example, with Height 10 and Width 5 staged as 6, setting Height to 12 stages
                // a copy of Original with Height 12 and Width still 5.
                Template = null;
                if( !DoubleUtility.Equals( value, Height ) )
                    Template = new Area(Original) { Height = value };
            }
        }

        [Category( "Boundary Size & Shape" )]
        [Description( "Width of the foundation boundary in the global X direction." )]
        [DisplayName( "Width" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Width {
            get { return Original.Width; }
            set {
                Template = null;
                if( !DoubleUtility.Equals( value, Width ) )
                    Template = new Area(Original) { Width = value };
            }
        }

        [Category( "Boundary Size & Shape" )]
        [Description( "Radius of the circle or polygon boundary." )]
        [DisplayName( "Radius" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double Radius {
            get { return Original.Radius; }
            set {
                Template = null;
                if( !DoubleUtility.Equals( value, Radius ) )
                    Template = new Area(Original) { Radius = value };
            }
        }

        [Category( "Boundary Size & Shape" )]
        [Description( "Single side length of the polygon boundary." )]
        [DisplayName( "Side Length" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double SideLength {
            get { return Original.SideLength; }
            // No comparison is made here, so assigning the current side length still stages a new
            // Template.
            set { Template = new Area( Original ) { SideLength = value }; }
        }

        [Category( "Boundary Size & Shape" )]
        [Description( "Number of sides the polyhon has." )]
        [DisplayName( "Sides" )]
        [IntValueRange( 10, 3 )]
        public int Sides {
            get { return Original.SideCount; }
            set {
                Template = null;
                // The int values are compared through DoubleUtility.Equals after widening to
                // double.
                if( !DoubleUtility.Equals( value, Sides ) )
                    Template = new Area(Original) { SideCount = value };
            }
        }

        [Category( "Boundary Size & Shape" )]
        [Description( "Rotation angle for the local coordiante system of the polygon." )]
        [DisplayName( "Theta" )]
        [Units( ETUnit.ANGLE_UNIT, ETUnitRange.ANY_VALUE )]
        [IntValueRange( 10, 3 )]
        public double Theta {
            get { return Original.Theta; }
            set {
                Template = null;
                if( !DoubleUtility.Equals( value, Theta ) )
                    Template = new Area(Original) { Theta = value };
            }
        }

        [Category( "Boundary Size & Shape" )]
        [Description( "Shows the gross area of the selected area." )]
        [DisplayName( "Gross Area" )]
        [Units( ETUnit.AREA_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double GrossArea => Original.GrossArea;

        /// <summary>
        /// The X and Y parts are printed without a unit and only Z carries one, so the text reads
        /// like (1.5, 2, 0 ft) with a single unit at the end.
        /// </summary>
        [Category( "Boundary Size & Shape" )]
        [Description( "Shows the centroid of the selected area." )]
        [DisplayName( "Centroid" )]
        [Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.ANY_VALUE )]
        public string Centroid => $"({Unit.show( ETUnit.LENGTH_LARGE_UNIT, Original.Centroid.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT )}, {Unit.show( ETUnit.LENGTH_LARGE_UNIT, Original.Centroid.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT )}, {Unit.show( ETUnit.LENGTH_LARGE_UNIT, Original.Centroid.Z, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT )})";

        public UILocation Location {
            get { return mLocation; }
            private set { mLocation = value; }
        }

        [Category( "Soil Information" )]
        [DisplayName( "Subgrade Modulus" )]
        [Description( "What is the subgrade modulus of the soil beneath this foundation boundary?" )]
        [Units( ETUnit.DENSITY_UNIT, ETUnitRange.POSITIVE_VALUE )]
        public double SubgradeModulus {
            get { return Original.SubgradeModulus; }
            set {
                Template = null;
                if( !DoubleUtility.Equals( SubgradeModulus, value ) )
                    Template = new Area( Original ) { SubgradeModulus = value };
            }
        }

        public UIMeshSettings MeshSettings {
            get { return mMeshSettings; }
            private set { mMeshSettings = value; }
        }

        public UISlabReinforcement SlabReinforcement
        {
            get { return mSlabReinforcement; }
            private set { mSlabReinforcement = value; }
        }

        /*****************************************************************************************
         * Function:    Visible
         *****************************************************************************************/

        public override bool Visible( string propertyName, string categoryName )
        {
            // Category comes first, so any property in "Soil Information" or "Analysis Info." is
            // hidden for a hole before its name is checked.
            if( categoryName == "Soil Information" || categoryName == "Analysis Info." )
                return !IsHole;

            // With these cases a Rectangle shows Width, Height and Theta, a Circle shows Radius,
            // and an EqualSidedPolygon shows Radius, SideLength, Sides and Theta; Location is
            // hidden only for user-drawn shapes.
            switch( propertyName ) {
                case "Width":
                case "Height":   return Type == Area.AreaType.Rectangle;
                case "Radius":   return Type == Area.AreaType.Circle || Type == Area.AreaType.EqualSidedPolygon;
                case "SideLength":  return Type == Area.AreaType.EqualSidedPolygon;
                case "Location": return Type != Area.AreaType.CustomizedVertexList;
                case "Sides":    return Type == Area.AreaType.EqualSidedPolygon;
                case "Theta":    return Type == Area.AreaType.EqualSidedPolygon || Type == Area.AreaType.Rectangle;
                case "MeshSettings": return !IsHole;
            }

            // Any property not named above gets the base class's visibility.
            return base.Visible( propertyName, categoryName );
        }

        /*****************************************************************************************
         * Function:    EnumConverter
         *****************************************************************************************/

        private static readonly Dictionary<string, Enum> mShapeMap = new Dictionary<string, Enum> {
            { "User Drawn", Area.AreaType.CustomizedVertexList },
            { "Rectangle", Area.AreaType.Rectangle },
            { "Circle", Area.AreaType.Circle },
            { "Polygon", Area.AreaType.EqualSidedPolygon },
        };

        /// <summary>
        /// Only the Type property gets the shape labels from mShapeMap, so the grid shows "Polygon"
        /// for EqualSidedPolygon and "User Drawn" for CustomizedVertexList.
        /// </summary>
        public override IReadOnlyDictionary<string, Enum> EnumConverter( string propertyName )
        {
            if( propertyName == "Type" )
                return mShapeMap;

            return base.EnumConverter( propertyName );
        }
    }
}
