/*
 * Wraps a MesherOptions value so its mesher settings can be edited as annotated properties, with
 * display names, categories, units and ranges. Each setter assigns the result of the matching
 * With... call back to Options, so GetResult returns whatever the last edit produced. The two
 * Override flags switch a nullable option between null and a default value. Visible hides the
 * matching value property while its flag is off, and the value getters fall back to the defaults
 * while the option is null. EnumConverter gives the algorithm enum its display names from a static
 * map.
 */
using IXRARIX.Core.Mesher;
using IXRARIX.Core.Units;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using System.Collections.Generic;
using System.ComponentModel;

namespace IXRARIX.UI.Dialogs
{
	public class UIMesherOptions : UIObject
	{
		/// <summary>
		/// OverrideMaxAngle writes this value when it is switched on, and the MaximumAngle getter
		/// reports it while no maximum is stored.
		/// </summary>
		private const double DEFAULT_MAXIMUM_ANGLE = 2.356194490192345;
		private const double DEFAULT_CONSTRAINT_SPACING = 12.0;

		private MesherOptions mOptions;
		/// <summary>
		/// Keyed by the text shown for each algorithm. It is static, so it is filled once and
		/// shared by every instance.
		/// </summary>
		private static readonly Dictionary<string, System.Enum> mAlgorithmMap;

		public UIMesherOptions(MesherOptions options)
		{
			this.Options = options;
		}

		[Browsable(false)]
		public MesherOptions Options
		{
			get => this.mOptions;
			private set => this.mOptions = value;
		}

		public MesherOptions GetResult()
		{
			return this.Options;
		}

		[DisplayName("Triangulation Method"), Category("Advanced Options"),
		 Description("The algorithm method used to triangulate the area into a plate mesh.")]
		public MesherOptions.Algorithm TriangulationAlgorithm {
			get => this.Options.TriangulationAlgorithm;
			set => this.Options = this.Options.WithAlgorithm(value);
		}

		[DisplayName("Smooth Mesh"), Category("Advanced Options"), BooleanText("Yes", "No"),
		 Description("Should the auto-mesher smooth the plate mesh?\r\n" + "If set to 'Yes', the auto-mesher will make a second pass\r\n" +
			"on the initial mesh to refine element sizes and angles.\r\n" + "For large plate meshes, this may affect performance.")]
		public bool SmoothMesh {
			get => this.Options.SmoothMesh;
			set => this.Options = this.Options.WithSmoothMesh(value);
		}

		[DisplayName("Min Element Angle"), Category("Advanced Options"),
		 Description("The minimum angle (approximate) for an individual triangular plate element within the mesh."),
		 Units(ETUnit.ANGLE_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.010, 0.5235987755982988)]
		public double MinimumAngle {
			get => this.Options.MinimumAngle;
			set => this.Options = this.Options.WithMinAngle(value);
		}

		[DisplayName("Override Max Element Angle"), BooleanText("Yes", "No"),
		 Category("Advanced Options"),
		 Description("Should the maximum triangular element angle be overridden with a user supplied value?")]
		public bool OverrideMaxAngle {
			get => this.Options.MaximumAngle.HasValue;
			// Switching on replaces any earlier maximum with the default. Switching off stores
			// null, which makes the getter above return false.
			set => this.Options = this.Options.WithMaxAngle(value ? DEFAULT_MAXIMUM_ANGLE : (double?)null);
		}

		[DisplayName("Max Element Angle"), Category("Advanced Options"),
		 Description("The maximum angle (approximate) for an individual triangular plate element within the mesh."),
		 Units(ETUnit.ANGLE_UNIT, ETUnitRange.SPECIFIED_RANGE, 0.010, System.Math.PI)]
		public double MaximumAngle {
			// Falls back to the default while MaximumAngle is null, though Visible hides this
			// property in that state.
			get => this.Options.MaximumAngle ?? DEFAULT_MAXIMUM_ANGLE;
			// Storing any value makes MaximumAngle non-null, so OverrideMaxAngle also reads true
			// afterwards.
			set => this.Options = this.Options.WithMaxAngle(value);
		}

		[DisplayName("Override Segment Constraint"), BooleanText("Yes", "No"),
		 Category("Advanced Options"),
		 Description("Override the spacing of point constraints along\r\n" + "lines in the mesh (e.g. members or area edges).")]
		public bool OverrideSegmentConstraintSpacing {
			get => this.Options.SegmentConstraintSpacing.HasValue;
			// Works like OverrideMaxAngle: on resets the spacing to DEFAULT_CONSTRAINT_SPACING,
			// and off clears it to null.
			set => this.Options = this.Options.WithSegmentConstraintSpacing(
				value ? DEFAULT_CONSTRAINT_SPACING : (double?)null);
		}

		[DisplayName("Segment Constraint Spacing"),
		 Category("Advanced Options"),
		 Description("The maximum spacing of point constraints along lines in the mesh (e.g." + "members or area edges).")]
		[Units(ETUnit.LENGTH_SMALL_UNIT, ETUnitRange.POSITIVE_VALUE)]
		public double SegmentConstraintSpacing {
			get => this.Options.SegmentConstraintSpacing ?? DEFAULT_CONSTRAINT_SPACING;
			set => this.Options = this.Options.WithSegmentConstraintSpacing(value);
		}

		//============================================================
		//   UIObject OVERRIDES
		//------------------------------------------------------------
		public override IReadOnlyDictionary<string, System.Enum> EnumConverter(string propertyName)
		{
			// Properties are matched by literal name strings, so renaming a property without
			// updating these strings drops back to the base behaviour.
			if (propertyName == "TriangulationAlgorithm")
			{
				return mAlgorithmMap;
			}

			return base.EnumConverter(propertyName);
		}

		public override bool Visible(string propertyName, string categoryName)
		{
			// Each value property is shown only while its Override flag reads true, that is, while
			// the underlying option is non-null.
			if (propertyName == "SegmentConstraintSpacing")
			{
				return this.OverrideSegmentConstraintSpacing;
			}

			if (propertyName == "MaximumAngle")
			{
				return this.OverrideMaxAngle;
			}

			return base.Visible(propertyName, categoryName);
		}

		/// <summary>
		/// Runs before the first use of the class, so mAlgorithmMap is filled before EnumConverter
		/// can return it.
		/// </summary>
		static UIMesherOptions() => mAlgorithmMap = new Dictionary<string, System.Enum>
		{
			{"Dwyer", MesherOptions.Algorithm.Dwyer},
			{"Incremental", MesherOptions.Algorithm.Incremental},
			{"Sweep Line", MesherOptions.Algorithm.SweepLine}
		};
	}
}
