/*
 * Exposes a wall Member to the property grid, reading every value from the wrapped member and
 * placing edits in a separate template Member. Its two ends are edited through UILocation objects
 * built from the member's Node1 and Node2. In template mode, the constructor fills in missing
 * nodes and separates coincident ones, Length and Weight are hidden, and Name is labelled Name
 * Prefix. ClearTemplates drops pending edits and points both locations back at the wrapped
 * member's current nodes.
 */
using IXRARIX.VisualFoundation;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility.Reflection;
using System.ComponentModel;

using IXRARIX.Data.Materials;
using IXRARIX.VisualFoundation.Data.Loads;

using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    [DisplayName("Wall")]
    public class UIWall : IXRARIX.Data.UIObject, IUIMember
    {
        /// <summary>
        /// Member that every getter reports on; setters never write to it, and Update replaces it.
        /// </summary>
        private Member mOriginal;
        /// <summary>
        /// Pending edited member or null; each setter that creates it starts again from mOriginal,
        /// discarding any earlier pending edit.
        /// </summary>
        private Member mTemplate;
        private bool   mIsTemplate = false;
        /// <summary>
        /// Start and end locations, built from the member's Node1 and Node2 and reset to them by
        /// ClearTemplates.
        /// </summary>
        private UILocation mUILocation1, mUILocation2;

        public UIWall (Member m, LoadCase currentCase, bool isTemplate = false)
        {
            Debugging.AssertObject (m, "member sent to UIWall");
            mOriginal   = m;
            mTemplate   = null;
            mIsTemplate = isTemplate;
            // Template mode needs both end nodes, so missing ones are created on the passed member
            // itself before the locations are built.
            if (mIsTemplate && m.Node1 == null) { m.Node1 = new Node (); }
            if (mIsTemplate && m.Node2 == null) { m.Node2 = new Node (); }
            // Ends closer than a squared distance of 0.001 are separated by setting Node2.X to
            // Node1.X + 1000, e.g. both at (0, 0) gives Node2 at X = 1000, so the wall has a
            // nonzero length.
            if (mIsTemplate && m.Node1.DistanceSquaredTo (m.Node2) < 0.001) { m.Node2.X = m.Node1.X + 1000; }
            
            mUILocation1 = new UILocation (m.Node1, "Start");
            mUILocation2 = new UILocation (m.Node2, "End");
        }

        /// <summary>
        /// Replaces only the wrapped member; ClearTemplates is what points the locations at the new
        /// member's nodes.
        /// </summary>
        public void Update (Member m) { mOriginal = m; }

        [DisplayName("Name"), Description("Enter a descriptive name for the grade beam.  Good names help you locate and sort results and filter graphic views."), Category("General")]
        public string Name
        {
            get { return mOriginal.Name; }
            // Any assignment first drops the pending template; one is built only when the name
            // differs, so assigning the current name leaves nothing pending.
            set { mTemplate = null; if (value != Name) { mTemplate = new Member (mOriginal); mTemplate.Name = value; } }
        }

        [DialogControl, DisplayName("Name"), Description("Select a predefined material from the material database."), Category("Material")]
        public string Material      { get { return mOriginal.WallMaterial.ShortName; } }
        public Concrete GetMaterial ()          { return mOriginal.WallMaterial; }
        /// <summary>
        /// Always builds a fresh template, even for the same material.
        /// </summary>
        public void     SetMaterial (Concrete mat) { mTemplate = new Member (mOriginal); mTemplate.WallMaterial = mat; }

        /// <summary>
        /// The numeric setters build a template without comparing against the current value.
        /// </summary>
        [DisplayName("Height"), Description("Height of the wall above the top of the footing."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Dimension1     { get { return mOriginal.Height; }    set { mTemplate = new Member (mOriginal); mTemplate.Height = value; } }

        [DisplayName("Thickness"), Description("Thickness of the wall."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Dimension2     { get { return mOriginal.Width; }     set { mTemplate = new Member (mOriginal); mTemplate.Width = value; } }

        public UILocation Location1 { get { return mUILocation1; } }
        public UILocation Location2 { get { return mUILocation2; } }

        [DisplayName("Add Self Weight"), Description("Indicates whether or not the wall self-weight needs to be added in addition to the applied loads in all calculations."), Category("General")]
        [BooleanText("Yes", "No")]
        public bool NeedSelfWeight  { get { return mOriginal.NeedSelfWeight; }  set { mTemplate = null; if (value != NeedSelfWeight) { mTemplate = new Member (mOriginal); mTemplate.NeedSelfWeight = value; } } }


        [DisplayName("Change Subgrade"), Description("Indicates whether or not the subgrade modulus of the soil below \r\nthis wall should be different than the subgrade modulos of the \r\nsoil below the slab around the wall."), Category("Soil")]
        [BooleanText("Yes", "No")]
        public bool ModifySubgrade       { get { return mOriginal.ModifySubgrade; }  set { mTemplate = null; if (value != ModifySubgrade) { mTemplate = new Member (mOriginal); mTemplate.ModifySubgrade = value; } } }

        [DisplayName("Subgrade Increment"), Description("The subgrade modulus of the soil below this wall will be incremented \r\n(or decremented by a negative value) by the value you enter here.  For example\r\nif you have set the soil sugrade to 100 pci and you enter 50 pci here, the soil\r\nsprings below the wall will be set for 150 pci.  Only the nodes defining \r\nthe wall will be affected, in other words, just a line of springs will\r\nbe modified.  The spring stiffness will be the thickness of the wall times the\r\nlength of the wall."), Category("Soil")]
        [Units(ETUnit.DENSITY_UNIT, ETUnitRange.ANY_VALUE)]
        public double SubgradeIncrement  { get { return mOriginal.SubgradeIncrement; }  set { mTemplate = new Member (mOriginal); mTemplate.SubgradeIncrement = value; } }

        [DisplayName("Length"), Description("Length of the wall based on end points."), Category("Wall Properties")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double BeamLength      { get { return mOriginal.Length; } }

        /// <summary>
        /// Computed by passing the project model's concrete Gamma to the member's Weight.
        /// </summary>
        [DisplayName("Weight"), Description("Total weight of the wall."), Category("Wall Properties")]
        [Units(ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double Walleight       { get { return mOriginal.Weight (VF.Controller.Project.Model.Concrete.Gamma); } }

        [Browsable (false)]
        public Member WrappedMember { get { return mOriginal; } }

        /// <summary>
        /// Returns the pending member as is; edits to the end locations are not folded into it
        /// here.
        /// </summary>
        [Browsable (false)]
        public Member Template { get { return mTemplate; } }
        /// <summary>
        /// Clears the member template and both location templates, then rewraps the locations
        /// around the wrapped member's current nodes.
        /// </summary>
        public void ClearTemplates ()
        { 
            mTemplate = null;
            mUILocation1.Template = null;
            mUILocation2.Template = null;
            mUILocation1.Wrapped  = mOriginal.Node1;
            mUILocation2.Wrapped  = mOriginal.Node2;

        }
        
        
        /// <summary>
        /// Length and Weight are hidden in template mode, SubgradeIncrement follows ModifySubgrade,
        /// and any other name stays visible without consulting the base class.
        /// </summary>
        public override bool Visible (string propertyName, string categoryName) 
        {
            bool valid = true;

            if (valid == false) { return valid; }

            switch (propertyName)
            {
                case "Length":
                case "Weight":     valid  = !mIsTemplate; break;
                case "SubgradeIncrement":  valid  = ModifySubgrade; break;
            }

            return valid;
        }

        public override string DisplayName (string propertyName)
        {
            // In template mode the Name property is labelled Name Prefix; other labels come from
            // the base class.
            if (mIsTemplate && propertyName == "Name")  { return "Name Prefix"; }
            return base.DisplayName (propertyName);
        }

        public override bool IsPropertyReadOnly (string propertyName) { return base.IsPropertyReadOnly (propertyName); }
    }
}
