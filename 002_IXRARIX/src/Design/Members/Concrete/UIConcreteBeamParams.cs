/*
 * Property-grid wrapper for concrete beam design parameters. It adds beam spacing, support widths,
 * shear-at-d options, covers and read-only reinforcement summaries to the shared concrete rows.
 * Editable properties follow the base pattern: read from mOriginal, clear mTemplate, and only on a
 * real change rebuild it from mOriginal and set the field. Doubles are compared with
 * DoubleUtility.Equals rather than ==. Reinforcement objects are replaced through the two
 * SetReinforcement overloads, while the summary strings are read from the original's reinforcement
 * objects. The overrides hide the axial and deflection categories and move UseMetricBars into Beam
 * Details.
 */
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.Design.Members.Concrete
{
    [DisplayName("Concrete Beam Design")]
    public class UIConcreteBeamParams : UIBaseConcreteParams
    {
        public UIConcreteBeamParams(ConcreteParametersBuilder parameters, IEnumerable<double> LLReductions)
            :base(parameters, LLReductions) { }

        public void SetReinforcement(BeamReinforcement longitReinf)
        {
            // Both overloads rebuild the template from mOriginal without any comparison. Calling
            // one and then the other keeps only the second change in mTemplate.
            UpdateTemplate();
            mTemplate.BeamReinforcement = longitReinf;
        }

        public void SetReinforcement(ShearReinforcement shearReinf)
        {
            UpdateTemplate();
            // Sets the stirrup data, which the stirrup summaries below read back from mOriginal.
            mTemplate.BeamShear = shearReinf;
        }

        #region Post Parameters

        #region Beam Details
        [Description("The distance between the centerlines (i.e. spacing) of T-Beams or Spandrels.")]
        [DisplayName("Beam Spacing")]
        [Units(ETUnit.LENGTH_LARGE_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [Category("Beam Details")]
        public double BeamSpacing 
        { 
            get { return mOriginal.BeamSpacing; }
            set
            {
                // An equal value leaves mTemplate null. A new value produces a fresh template that
                // differs from the original only in this spacing.
                mTemplate = null;
                // DoubleUtility.Equals is used instead of ==, so the comparison follows that
                // utility's rule for doubles.
                if (!DoubleUtility.Equals(mOriginal.BeamSpacing, value))
                {
                    UpdateTemplate();
                    mTemplate.BeamSpacing = value;
                }
            }
        }

        [Description("Width of supporting columns at start of beam.  \r\nThe width is used for determining where critical shear \r\nand moment sections are at the ends of the beam.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [DisplayName("Start Column Width")]
        [Category("Beam Details")]
        public double StartFramingWidth
        {
            // Reads FramingSizeAtStart. Its unit range allows zero, whereas BeamSpacing must be
            // positive.
            get { return mOriginal.FramingSizeAtStart; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(mOriginal.FramingSizeAtStart, value))
                {
                    UpdateTemplate();
                    mTemplate.FramingSizeAtStart = value;
                }
            }
        }

        [Description("Width of supporting columns at end of beam.  \r\nThe width is used for determining where critical shear \r\nand moment sections are at the ends of the beam.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.NOT_NEGATIVE_VALUE)]
        [DisplayName("End Column Width")]
        [Category("Beam Details")]
        public double EndFramingWidth
        {
            // Mirrors StartFramingWidth but reads and writes FramingSizeAtEnd.
            get { return mOriginal.FramingSizeAtEnd; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(mOriginal.FramingSizeAtEnd, value))
                {
                    UpdateTemplate();
                    mTemplate.FramingSizeAtEnd = value;
                }
            }
        }


        [Category("Beam Details")]
        [DisplayName("Shear @ d from start?")]
        [BooleanText("Yes", "No")]
        [Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\nIf Yes, the shear value calculated \"@ d from the face\" of the support is used\r\nfor the shear and torsion checks when the check location is between the face of \r\nthe support and d.")]
        public bool ShearAtDFromStart 
        { 
            get { return mOriginal.CalcStartShearAtD; }
            set
            {
                mTemplate = null;
                // The start and end flags are independent, and each setter changes only its own
                // field.
                if (mOriginal.CalcStartShearAtD != value)
                {
                    UpdateTemplate();
                    mTemplate.CalcStartShearAtD = value;
                }
            }
        }

        [BooleanText("Yes", "No")]
        [Description("Calculate the critical shear \"@ d\" from the face of the supporting member?\r\nIf Yes, the shear value calculated \"@ d from the face\" of the support is used\r\nfor the shear and torsion checks when the check location is between the face of \r\nthe support and d.")]
        [Category("Beam Details")]
        [DisplayName("Shear @ d from end?")]
        public bool ShearAtDFromEnd
        {
            get { return mOriginal.CalcEndShearAtD; }
            set
            {
                mTemplate = null;
                // A changed end flag rebuilds the template from mOriginal, dropping any pending
                // start-flag change.
                if (mOriginal.CalcEndShearAtD != value)
                {
                    UpdateTemplate();
                    mTemplate.CalcEndShearAtD = value;
                }
            }
        }
        #endregion

        #region Reinforcement
        [Category("Reinforcement")]
        [DisplayName("Define")]
        [DialogControl()]
        public string LongitudinalReinforcing { get { return "Longitudinal Bars..."; } }

        [Description("TL = Top Left\r\nTC = Top Continuous\r\nTR = Top Right")]
        [Category("Reinforcement")]
        [DisplayName("  Top Bars")]
        public string TopReinfDetails { get { return mOriginal.BeamReinforcement.Text(false); } }

        [Category("Reinforcement")]
        [Description("BC = Bottom Continuous\r\nB = Bottom Center")]
        [DisplayName("  Bottom Bars")]
        public string BottomReinfDetails { get { return mOriginal.BeamReinforcement.Text(true); } }

        [DisplayName("  Side Bars")]
        [Category("Reinforcement")]
        public string SideReinfDetails { get { return mOriginal.BeamReinforcement.BarSet(BeamBarLocation.Side).Text(false); } }

        [Units(ETUnit.STRESS_UNIT)]
        [Category("Reinforcement")]
        [DisplayName("  Fy")]
        public double LongitudinalFy { get { return mOriginal.BeamReinforcement.Fy; } }

        [DisplayName("Define")]
        [DialogControl()]
        [Category("Reinforcement")]
        public string TransverseReinforcing { get { return "Transverse Bars..."; } }

        [DisplayName("  Stirrup Info")]
        [Category("Reinforcement")]
        public string StirrupDetails{ get { return mOriginal.BeamShear.SizeDisplay; } }

        [DisplayName("  Stirrup Spacing")]
        [Description("L = Left, C = Center, R = Right")]
        [Category("Reinforcement")]
        public string StirrupSpacingDetails { get { return mOriginal.BeamShear.SpacingDisplay; } }

        [Description("Clear distance between the top of the beam and the stirrups.")]
        [Category("Reinforcement")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Top Cover")]
        public double TopCover 
        { 
            get { return mOriginal.BeamCover.Top; }
            set
            {
                mTemplate = null;
                // Compares against the getter, which is the original top cover, so an equal value
                // creates no template.
                if (!DoubleUtility.Equals(TopCover, value))
                {
                    UpdateTemplate();
                    // WithTop is applied to the original cover, so bottom and side come from
                    // mOriginal, not from any earlier template.
                    mTemplate.BeamCover = mOriginal.BeamCover.WithTop(value);
                }
            }
        }

        [Description("Clear distance between the bottom of the beam and the stirrups.")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        [DisplayName("Bottom Cover")]
        [Category("Reinforcement")]
        public double BottomCover 
        { 
            get { return mOriginal.BeamCover.Bottom; }
            set
            {
                mTemplate = null;
                if (!DoubleUtility.Equals(BottomCover, value))
                {
                    UpdateTemplate();
                    // As with TopCover, only the bottom face changes; the top and side covers are
                    // taken from mOriginal.
                    mTemplate.BeamCover = mOriginal.BeamCover.WithBottom(value);
                }
            }
        }

        [Description("Clear distance between the sides of the beam and the stirrups.")]
        [DisplayName("Side Cover")]
        [Category("Reinforcement")]
        [Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
        public double SideCover 
        { 
            get { return mOriginal.BeamCover.Side; }
            set
            {
            mTemplate = null;
            if (!DoubleUtility.Equals(SideCover, value))
            {
                UpdateTemplate();
                // Only the side value changes; the top and bottom covers are taken from the
                // original cover.
                mTemplate.BeamCover = mOriginal.BeamCover.WithSide(value);
            }
            }
        }
        #endregion
        #endregion

        #region Custom Extensions
        public override bool Visible(string propertyName, string categoryName)
        {
            // For beams, the Axial category and both deflection categories are always hidden
            // before the base rules run.
            if (categoryName == "Axial")
                return false;
            if (categoryName == "Deflections - Strong (dy)")
                return false;
            if (categoryName == "Deflections - Weak (dz)")
                return false;
            return base.Visible(propertyName, categoryName);
        }

        public override string Category(string propertyName)
        {
            var ret = base.Category(propertyName);
            // The shared UseMetricBars property carries the placeholder category "UseMetricBars".
            // Beams regroup it under Beam Details after the base mapping has run.
            return ret == "UseMetricBars" ? "Beam Details" : ret;
        }
        #endregion
    }
}
