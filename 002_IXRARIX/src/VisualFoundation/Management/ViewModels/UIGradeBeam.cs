/*
 * Presents a grade beam Member to a property grid. It shows name, shape, self-weight and soil
 * settings, plus read-only length, weight, depth and material values taken from the member and the
 * project's concrete model. Getters read the wrapped member, while setters leave it untouched and
 * store an edited copy as the template, which callers read through Template and discard with
 * ClearTemplates. The two UILocation wrappers expose the member's end nodes for the same kind of
 * editing. In template mode the constructor gives the member usable end nodes, the name is
 * labelled as a prefix, and the length and weight entries are hidden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.VisualFoundation.Data.Structure;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
    [ DisplayName( "Grade Beam" ) ]
    public class UIGradeBeam : IXRARIX.Data.UIObject, IUIMember
    {
        /// <summary>
        /// The member whose values every getter shows; Update replaces it.
        /// </summary>
        private Member mOriginal;
        /// <summary>
        /// Pending edited copy of mOriginal, or null when there is no edit. Each setter rebuilds it
        /// from mOriginal, so it carries only the most recent change.
        /// </summary>
        private Member mTemplate;
        private UILocation mUILocation1;
        private UILocation mUILocation2;
        /// <summary>
        /// Set once by the constructor; changes node setup, the "Length"/"Weight" visibility and
        /// the label of Name.
        /// </summary>
        private bool mIsTemplate;
        /// <summary>
        /// Display text for each Offset choice, returned by EnumConverter for the Offset property.
        /// </summary>
        private static Dictionary< string, Enum > mOffsetMap = new Dictionary< string, Enum >()
                {
                    { "Centered", ETBeamOffset.CenteredOnConcreteModel },
                    { "Top Flush", ETBeamOffset.DropppedBelowConcreteModel },
                    { "Bottom Flush", ETBeamOffset.RaisedAboveConcreteModel }
                };         
        /// <summary>
        /// The currentCase argument is accepted but not stored.
        /// </summary>
        public UIGradeBeam( Member m, Data.Loads.LoadCase currentCase, bool isTemplate = false )
        {
            Debugging.AssertObject( m, "member sent to UIGradeBeam" );
            mOriginal = m;
            mTemplate = null;
            mIsTemplate = isTemplate;
            // In template mode a missing end node is created, and nodes closer than about 0.032
            // (distance squared below .001) are pulled apart. For example, two nodes both at X = 0
            // end with Node2.X = 1000. These changes are made on the passed member itself.
            if ( mIsTemplate && m.Node1 == null )
            {
                m.Node1 = new Node();
            }

            if ( mIsTemplate && m.Node2 == null )
            {
                m.Node2 = new Node();
            }

            if ( mIsTemplate && m.Node1.DistanceSquaredTo( m.Node2 ) < .001 )
            {
                m.Node2.X = m.Node1.X + 1000.0;
            }
            // The location wrappers bind to the nodes as they stand after the adjustment above, so
            // the adjustment has to come first.
            mUILocation1 = new UILocation( m.Node1, "Start" );
            mUILocation2 = new UILocation( m.Node2, "End" );
        }

        /// <summary>
        /// Swaps the member without touching the template or the location wrappers. Those keep
        /// pointing at the old nodes until ClearTemplates rebinds them.
        /// </summary>
        public void Update( Member m )
        {
            mOriginal = m;
        }
        [ Category( "General" ) ]
        [ Description("Enter a descriptive name for the grade beam.  Good names help you locate and sort results and filter graphic views.") ]
        [ DisplayName( "Name" ) ]
        public string Name
        {
            get
            {
                return mOriginal.Name;
            }
            set
            {
                // Clearing first means that entering the current name again discards any pending
                // edit instead of leaving an earlier one in place.
                mTemplate = null;
                if ( value != Name )
                {
                    mTemplate = new Member( mOriginal );
                    mTemplate.Name = value;
                }
            }
        }

        [ Description( "The concrete material for the entire foundation. It can be modified in the Project Settings." ) ]
        [ DisplayName( "Material" ) ]
        [ Category( "General" ) ]
        public string Material
        {
            get
            {
                return VF.Controller.Project.Model.Concrete.Name;
            }
        }
        [ Category( "Shape" ) ]
        [ Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE ) ]
        [ Description("Projected depth of grade beam above and/or below the footing (not including the footing thickness).") ]
        [ DisplayName( "Projected Depth" ) ]
        public double ProjectedDepth
        {
            get
            {
                return mOriginal.Height;
            }
            set
            {
                // Unlike Name, a copy is built even when the value equals the current height.
                mTemplate = new Member( mOriginal );
                mTemplate.Height = value;
            }
        }
        [ Category( "Shape" ) ]
        [ Units( ETUnit.LENGTH_SMALL_UNIT ) ]
        [ DisplayName( "Total Depth" ) ]
        [ Description("The total depth of the grade beam.  Includes the footing thickness at the mid-point of the grade beam.") ]
        [ ReadOnly( true ) ]
        public double DesignHeight
        {
            get
            {
                // Looks up the concrete model's thickness for this member and passes it to the
                // member's AdjustedDepth.
                return mOriginal.AdjustedDepth( VF.Controller.Project.Model.Thickness( mOriginal ) );
            }
        }
        [ Category( "Shape" ) ]
        [ DisplayName( "Beam Width" ) ]
        [ Units( ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE )]
        [ Description("Width of beam for that part projecting above or below the footing slab.") ]
        public double Width
        {
            get
            {
                return mOriginal.Width;
            }
            set
            {
                // Same as ProjectedDepth: a copy is made on every set, changed or not.
                mTemplate = new Member( mOriginal );
                mTemplate.Width = value;
            }
        }

        [ DisplayName( "Vertical Offset" ) ]
        [ Category( "Shape" ) ]
        [ Description("Vertical location of the beam, relative to the footing slab.") ]
        public ETBeamOffset Offset
        {
            get
            {
                return mOriginal.GradeBeamOffsetType;
            }
            set
            {
                mTemplate = null;
                // Compared with the member's stored offset; an equal value leaves no template.
                if ( value != mOriginal.GradeBeamOffsetType )
                {
                    mTemplate = new Member( mOriginal );
                    mTemplate.GradeBeamOffsetType = value;
                }
            }
        }

        public UILocation Location1
        {
            get
            {
                return mUILocation1;
            }
        }
        public UILocation Location2
        {
            get
            {
                return mUILocation2;
            }
        }

        [ DisplayName( "Length" ) ]
        [ Description("Total length of the grade beam, defined by the end point locations.") ]
        [ Units( ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE ) ]
        [ Category( "General" ) ]
        public double BeamLength
        {
            get
            {
                return mOriginal.Length;
            }
        }
        [ DisplayName( "Weight" ) ]
        [ Units( ETUnit.FORCE_UNIT, ETUnitRange.POSITIVE_VALUE ) ]
        [ Description("Total weight of the grade beam.") ]
        [ Category( "General" ) ]
        public double BeamWeight
        {
            get
            {
                // Passes the project concrete's Gamma to the member's Weight calculation.
                return mOriginal.Weight( VF.Controller.Project.Model.Concrete.Gamma );
            }
        }
        [ DisplayName( "Add Self Weight" ) ]
        [ Category( "General" ) ]
        [ BooleanText( "Yes", "No" ) ]
        [ Description("Indicates whether or not the beam self-weight needs to be added in addition to the applied loads in all calculations.") ]
        public bool NeedSelfWeight
        {
            get
            {
                return mOriginal.NeedSelfWeight;
            }
            set
            {
                mTemplate = null;
                // Compared with the getter, which reads mOriginal, not any pending template.
                if ( value != NeedSelfWeight )
                {
                    mTemplate = new Member( mOriginal );
                    mTemplate.NeedSelfWeight = value;
                }
            }
        }
        [ DisplayName( "Change Subgrade" )]
        [ Description("Indicates whether or not the soil below this grade beam should be \r\ndifferent than the subgrade of the soil below the slab around the beam.") ]
        [ Category( "Soil" ) ]
        [ BooleanText( "Yes", "No" ) ]
        public bool ModifySubgrade
        {
            get
            {
                return mOriginal.ModifySubgrade;
            }
            set
            {
                mTemplate = null;
                if ( value != ModifySubgrade )
                {
                    mTemplate = new Member( mOriginal );
                    mTemplate.ModifySubgrade = value;
                }
            }
        }
        [ Units( ETUnit.DENSITY_UNIT, ETUnitRange.ANY_VALUE ) ]
        [ Description( "The subgrade modulus of the soil below this grade beam will be incremented \r\n(or decremented by a negative value) by the value you enter here.  For example" +
                        "\r\nif you have set the soil sugrade to 100 pci and you enter 50 pci here, the soil" +
                        "\r\nsprings below the grade beam will be set for 150 pci.  Only the nodes defining " +
                        "\r\nthe grade beam will be affected, in other words, just a line of springs will" +
                        "\r\nbe modified.  The spring stiffness will be the width of the beam times the" +
                        "\r\nlength of the beam." )]
        [ DisplayName( "Subgrade Increment" ) ]
        [ Category( "Soil" ) ]
        public double SubgradeIncrement
        {
            get
            {
                return mOriginal.SubgradeIncrement;
            }
            set
            {
                // Any value, including negatives, is stored; a copy is made on every set.
                mTemplate = new Member( mOriginal );
                mTemplate.SubgradeIncrement = value;
            }
        }

        [ Browsable( false ) ]
        public Member WrappedMember
        {
            get
            {
                return mOriginal;
            }
        }

        [ Browsable( false ) ]
        public Member Template
        {
            get
            {
                return mTemplate;
            }
        }

        /// <summary>
        /// Drops all pending edits, including both location templates. It points the location
        /// wrappers back at the current member's nodes, which picks up a member swapped in by
        /// Update.
        /// </summary>
        public void ClearTemplates()
        {
            mTemplate = null;
            mUILocation1.Template = null;
            mUILocation2.Template = null;
            mUILocation1.Wrapped = mOriginal.Node1;
            mUILocation2.Wrapped = mOriginal.Node2;
        }

        /// <summary>
        /// Only Offset gets custom display text. Every other property gets null, without consulting
        /// the base class.
        /// </summary>
        public override IReadOnlyDictionary< string, Enum > EnumConverter( string propertyName )
        {
            if ( propertyName == "Offset" )
            {
                return mOffsetMap;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Everything is shown except in the cases below.
        /// </summary>
        public override bool Visible( string propertyName, string categoryName )
        {
            bool ret = true;
            switch( propertyName )
            {
                case "Length":
                case "Weight":
                    // The "Length" and "Weight" names are hidden in template mode and shown
                    // otherwise.
                    ret = !mIsTemplate;
                    break;
                case "SubgradeIncrement":
                    // Follows the wrapped member's flag, so a pending ModifySubgrade edit does not
                    // change this until the member itself changes.
                    ret = ModifySubgrade;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// In template mode the Name entry is labelled as a prefix; all other labels come from the
        /// base class.
        /// </summary>
        public override string DisplayName( string propertyName )
        {
            if ( mIsTemplate && propertyName == "Name" )
            {
                return "Name Prefix";
            }
            else
            {
                return base.DisplayName( propertyName );
            }
        }

        public override bool IsPropertyReadOnly( string propertyName )
        {
            return base.IsPropertyReadOnly( propertyName );
        }
    }
}
