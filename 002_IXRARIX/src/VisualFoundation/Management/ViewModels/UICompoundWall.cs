/*
 * Presents a CompoundWall to the property grid as editable properties, without writing to the
 * wrapped wall. Getters read the wrapped wall. Setters instead build a separate template wall from
 * it that carries the pending change. The center point is edited through a UILocation, and the
 * Template getter folds that location's template into a wall template. Update swaps in a new
 * wrapped wall, while ClearTemplates drops pending edits and rebuilds the center location.
 * Visible, DisplayName and EnumConverter tell the grid which properties to show, how to label
 * Name, and how to offer the shape choice.
 */
using System.ComponentModel;
using System.Collections.Generic;

using IXRARIX.VisualFoundation;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Geometry;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;

using IXRARIX.Data.Materials;
using IXRARIX.VisualFoundation.Data.Loads;
using IXRARIX.Data.UI;

using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    [DisplayName("Compound Wall")]
    public class UICompoundWall : IXRARIX.Data.UIObject
    {
        /// <summary>
        /// Wall that every getter reports on; no setter writes to it, and only Update replaces it.
        /// </summary>
        private CompoundWall    mOriginal;
        /// <summary>
        /// Pending edited wall, or null when nothing is pending; each setter that creates it starts
        /// again from mOriginal, so an earlier pending edit to a different property is discarded.
        /// </summary>
        private CompoundWall    mTemplate;
        /// <summary>
        /// Fixed by the constructor; when true, Visible hides Weight and DisplayName relabels Name.
        /// </summary>
        private bool            mIsTemplate  = false;
        /// <summary>
        /// Editable center point; when its Template is set, the Template getter copies that
        /// position into a new wall template.
        /// </summary>
        private UILocation      mUILocation;

		/// <summary>
		/// Shared by all instances: maps the text shown for each shape choice to its Shape value,
		/// handed out by EnumConverter for the Type property only.
		/// </summary>
		static private IReadOnlyDictionary<string, System.Enum> mTypeMap = 
                                              new Dictionary<string, System.Enum>
												{     {"Circular",   CompoundWall.Shape.Circular}
													, {"Rectangular",CompoundWall.Shape.Rectangular} };

		/// <summary>
		/// Starts with no pending edit and builds the center location from a Vertex named Center at
		/// the wrapped wall's current center.
		/// </summary>
		public UICompoundWall (CompoundWall m, LoadCase currentCase, bool isTemplate = false)
        {
            Debugging.AssertObject (m, "member sent to UICompoundWall");
            mOriginal   = m;
            mTemplate   = null;
            mIsTemplate = isTemplate;

            Vertex v    = new Vertex ("Center", mOriginal.Center);
            mUILocation = new UILocation (v, "Center");
        }

        /// <summary>
        /// Replaces only the wrapped wall; the pending template and the center location are kept
        /// until ClearTemplates rebuilds them from the new wall.
        /// </summary>
        public void Update (CompoundWall m) { mOriginal = m; }

        [DisplayName("Name"), Description("Enter a descriptive name for the wall group. Good names help you locate and sort results and filter graphic views."), Category("General")]
        public string Name
        {
            get { return mOriginal.Name; }
            // Any assignment first drops the pending template; a new one is built only when the
            // value differs, so assigning the current name leaves nothing pending.
            set { mTemplate = null; if (value != Name) { mTemplate = new CompoundWall (mOriginal); mTemplate.Name = value; } }
        }

        [DisplayName("Wall Type"), Description("Does this chain of walls form a rectangle or a circle?"), Category("General")]
        public CompoundWall.Shape Type
        {
            get { return mOriginal.Type; }
            // Same rule as Name; because Type reads the wrapped wall, Visible keeps showing the
            // old shape's properties until the change is applied through Update.
            set { mTemplate = null; if (value != Type) { mTemplate = new CompoundWall (mOriginal); mTemplate.Type = value; } }
        }

        public UILocation Location { get { return mUILocation; } }

        [DialogControl, DisplayName("Name"), Description("Select a predefined material from the material database."), Category("Material")]
        public string Material { get { return mOriginal.WallMaterial.ShortName; } }
        public Concrete GetMaterial ()          { return mOriginal.WallMaterial; }
        /// <summary>
        /// Always builds a fresh template, even for the same material, replacing any other pending
        /// edit.
        /// </summary>
        public void     SetMaterial (Concrete mat) { mTemplate = new CompoundWall (mOriginal); mTemplate.WallMaterial = mat; }

        /// <summary>
        /// Dimension1 and Dimension2 edit each wall's height and thickness, while Width and Height
        /// below edit the group's outline; all numeric setters build a template without comparing
        /// against the current value.
        /// </summary>
        [DisplayName("Height"), Description("Height of the wall above the top of the footing."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Dimension1     { get { return mOriginal.Height; }    set { mTemplate = new CompoundWall (mOriginal); mTemplate.Height = value; } }

        [DisplayName("Thickness"), Description("Thickness of the wall."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Dimension2     { get { return mOriginal.Width; }     set { mTemplate = new CompoundWall (mOriginal); mTemplate.Width = value; } }

        [DisplayName("Radius"), Description("Radius of the wall group measured to the centerline of the walls."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Radius         { get { return mOriginal.ShapeRadius; } set { mTemplate = new CompoundWall (mOriginal); mTemplate.ShapeRadius = value; } }

        [DisplayName("Group Width"), Description("Width of the wall group measured to the centerline of the walls."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Width           { get { return mOriginal.ShapeWidth; } set { mTemplate = new CompoundWall (mOriginal); mTemplate.ShapeWidth = value; } }

        [DisplayName("Group Height"), Description("Height of the wall group measured to the centerline of the walls."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Height          { get { return mOriginal.ShapeHeight; } set { mTemplate = new CompoundWall (mOriginal); mTemplate.ShapeHeight = value; } }

        [DisplayName("Segment Count"), Description("Number of straight wall segments to use in modeling the circular wall group."), Category("Wall Properties")]
        [IntValueRange(50, 3)]
        public int     SegmentCount   { get { return mOriginal.SegmentCount; }   set { mTemplate = new CompoundWall (mOriginal); mTemplate.SegmentCount = value; } }

        [DisplayName("Length"), Description("Total centerline length of the wall group."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BeamLength      { get { return mOriginal.Length; } }

        /// <summary>
        /// Computed by passing the project model's concrete Gamma to the wrapped wall's Weight;
        /// read-only.
        /// </summary>
        [DisplayName("Weight"), Description("Total weight of thewall group."), Category("Wall Properties")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Walleight       { get { return mOriginal.Weight (VF.Controller.Project.Model.Concrete.Gamma); } }

        /// <summary>
        /// Follows the Name rule: reassigning the current value clears the pending edit.
        /// </summary>
        [DisplayName("Add Self Weight"), Description("Indicates whether or not the wall self-weight needs to be added in addition to the applied loads in all calculations."), Category("General")]
        [BooleanText("Yes", "No")]
        public bool NeedSelfWeight    { get { return mOriginal.NeedSelfWeight; }  set { mTemplate = null; if (value != NeedSelfWeight) { mTemplate = new CompoundWall (mOriginal); mTemplate.NeedSelfWeight = value; } } }


        [DisplayName("Change Subgrade"), Description("Indicates whether or not the subgrade modulus of the soil below \r\nthis wall should be different than the subgrade modulos of the \r\nsoil below the slab around the wall."), Category("Soil")]
        [BooleanText("Yes", "No")]
        public bool ModifySubgrade       { get { return mOriginal.ModifySubgrade; }  set { mTemplate = null; if (value != ModifySubgrade) { mTemplate = new CompoundWall (mOriginal); mTemplate.ModifySubgrade = value; } } }

        /// <summary>
        /// Accepts either sign; Visible shows it only while ModifySubgrade is true on the wrapped
        /// wall.
        /// </summary>
        [DisplayName("Subgrade Increment"), Description("The subgrade modulus of the soil below this wall will be incremented \r\n(or decremented by a negative value) by the value you enter here.  For example\r\nif you have set the soil sugrade to 100 pci and you enter 50 pci here, the soil\r\nsprings below the wall will be set for 150 pci.  Only the nodes defining \r\nthe wall will be affected, in other words, just a line of springs will\r\nbe modified.  The spring stiffness will be the thickness of the wall times the\r\nlength of the wall."), Category("Soil")]
        [Units(ETUnit.DENSITY_UNIT, ETUnitRange.ANY_VALUE)]
        public double SubgradeIncrement  { get { return mOriginal.SubgradeIncrement; }  set { mTemplate = new CompoundWall (mOriginal); mTemplate.SubgradeIncrement = value; } }

		[Browsable (false)]
        public CompoundWall WrappedMember { get { return mOriginal; } }
	
		/// <summary>
		/// Returns the pending wall; if none exists but the center location has a template, one is
		/// built here with Center taken from the location's X and Y, e.g. a center dragged to (10,
		/// 20) yields a template centered at (10, 20). A template already made by another setter is
		/// returned as is, without the moved center.
		/// </summary>
		[Browsable (false)]
        public CompoundWall Template { get 
							{ 
									  if (mTemplate == null && mUILocation.Template != null)
											{
												mTemplate = new CompoundWall (mOriginal);
												mTemplate.Center = new Point3D (mUILocation.Template.X, mUILocation.Template.Y);
											}
                                      return mTemplate; } }
        /// <summary>
        /// Clears both the wall and location templates and rewraps the location in a new Vertex at
        /// the wrapped wall's center, so after Update it shows the new wall's position.
        /// </summary>
        public void ClearTemplates ()
        { 
            mTemplate = null;
            mUILocation.Template = null;
            mUILocation.Wrapped  = new Vertex ("Center", mOriginal.Center);
        }
        
        
        /// <summary>
        /// Names not in the switch stay visible and the base class is not consulted; Radius and
        /// SegmentCount apply only to circular groups, Height and Width only to rectangular ones,
        /// judged by the wrapped wall's shape.
        /// </summary>
        public override bool Visible (string propertyName, string categoryName) 
        {
            bool valid = true;

            if (valid == false) { return valid; }

            switch (propertyName)
            {
                case "Weight":  valid  = !mIsTemplate; break;
                case "SubgradeIncrement":  valid  = ModifySubgrade; break;
                case "Radius":  valid = Type == CompoundWall.Shape.Circular; break;
                case "Height":
                case "Width":  valid = Type == CompoundWall.Shape.Rectangular; break;
                case "SegmentCount":  valid = Type == CompoundWall.Shape.Circular; break;
            }

            return valid;
        }

        /// <summary>
        /// In template mode the Name property is labelled Name Prefix; every other label comes from
        /// the base class.
        /// </summary>
        public override string DisplayName (string propertyName)
        {
            if (mIsTemplate && propertyName == "Name")  { return "Name Prefix"; }
            return base.DisplayName (propertyName);
        }

        public override bool IsPropertyReadOnly (string propertyName) { return base.IsPropertyReadOnly (propertyName); }

		/// <summary>
		/// Only Type gets a text-to-value map; every other property gets null.
		/// </summary>
		public override IReadOnlyDictionary<string, System.Enum> EnumConverter (string propertyName)
			{
				if (propertyName == "Type")
				  return mTypeMap;
				else
				  return null;
			}
    }
}
