/*
 * Holds the design view's display options for grade beams, plates, piles, piers and overlays in
 * one shared instance, and exposes them as attributed properties for a property grid. Each setter
 * stores its field and raises a filter change notification only when the stored value differs.
 * Several getters also require matching items in the open project, so a stored true can still read
 * false. The grid asks Visible, EnumConverter, StringDropDownOptions and CategoryStartsExpanded
 * which rows and choices to show, and PassesNameFilter decides per item name. OnChange moves the
 * plate pattern boundary to ByPlates when area reinforcement varies, and Write and Read persist
 * the fields in one fixed order, bracketed by a version tag, with defaults for older files.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ActiproSoftware.Windows.Controls.Docking;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.Design.Members;
using IXRARIX.Design.Members.Concrete;
using IXRARIX.Design.Members.Results;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Design;
using IXRARIX.VisualFoundation.Data.Reporting;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management;

namespace IXRARIX.VisualFoundation
{
	/// <summary>
	/// A class for managing a set of graphic view filter options.
	/// </summary>
	public class DesignFilter : BaseFilter
	{
		/// <summary>
		/// Plate reinforcing direction types.
		/// </summary>
		public enum ETReinforcingDirection 
		{ 
			/// <summary>
			/// X - Direction
			/// </summary>
			X, 
			
			/// <summary>
			/// Y - Direction
			/// </summary>
			Y 
		};

		/// <summary>
		/// Plate reinforcing layer types.
		/// </summary>
		public enum ETReinforcingLayer 
		{
			/// <summary>
			/// Top Reinforcement
			/// </summary>
			Top, 
			
			/// <summary>
			/// Bottom Reinforcement
			/// </summary>
			Bottom 
		};

		/// <summary>
		/// Maps the labels offered for PlateResultType to enum values; EnumConverter hands this map
		/// to the grid, so these four results are the choices shown for that row.
		/// </summary>
		private static readonly Dictionary<string, Enum> mETPlateDesignResultTypeConverter = new Dictionary<string, Enum>
		{
			{ "Steel Required", DesignViewResult.SteelRequired },
			{ "Steel Suggested", DesignViewResult.SteelSuggested },
			{ "Shear Unity", DesignViewResult.ShearFactor },
			{ "Bearing Unity", DesignViewResult.BearingUnity },
		};

		/// <summary>
		/// Label map for PlateReinforcingDirection, returned by EnumConverter for that property.
		/// </summary>
		private static readonly Dictionary<string, Enum> mETReinforcingDirectionConverter = new Dictionary<string, Enum>
		{
			{ "X", ETReinforcingDirection.X },
			{ "Y", ETReinforcingDirection.Y },
		};
		/// <summary>
		/// Label map for PlateReinforcingLayer, returned by EnumConverter for that property.
		/// </summary>
		private static readonly Dictionary<string, Enum> mETReinforcingLayerConverter = new Dictionary<string, Enum>
		{
			{ "Top", ETReinforcingLayer.Top },
			{ "Bottom", ETReinforcingLayer.Bottom },
		};
		/// <summary>
		/// Full pattern boundary choice list, used while the reinforcement of the non-hole areas
		/// does not vary.
		/// </summary>
		private static readonly Dictionary<string, Enum> mReinforcingPatternBoundaryMap = new Dictionary<string, Enum>
		{
			{ "By Slab", ReinforcingPatternBoundary.BySlab },
			{ "By Column Lines", ReinforcingPatternBoundary.ByColumnLines },
			{ "By Plates", ReinforcingPatternBoundary.ByPlates },
		};

		/// <summary>
		/// Same choices without "By Column Lines"; EnumConverter switches to this map when
		/// ReinforcementVaries is true, and OnChange moves the boundary to ByPlates in that same
		/// case.
		/// </summary>
		private static readonly Dictionary<string, Enum> mReinforcingPatternBoundaryMap_NoColumnLines = new Dictionary<string, Enum>
		{
			{ "By Slab", ReinforcingPatternBoundary.BySlab },
			{ "By Plates", ReinforcingPatternBoundary.ByPlates },
		};

		/// <summary>
		/// Stored grade beam toggle; the ShowGradeBeams getter also requires grade beams in the
		/// project before it reads true.
		/// </summary>
		private bool mShowGradeBeams = true;

		private bool mShowPlateUnityValue = false;
		private bool mShowPileUnityValue = false;
		private bool mShowPierUnityValue = false;
		private bool mShowGradeBeamUnityValue = false;
		private bool mShowUnityLegend = true;

		/// <summary>
		/// Selected grade beam display entry, one of mBeamUnityNames; the constructor, and Read for
		/// files without this field, set it to the first entry, "Controlling".
		/// </summary>
		private string mGBUnity;

		private bool mShowMemberName = false;
		NameFilter mGradeBeamNameFilter = new NameFilter();
		private bool mShowModeledShape = false;
		private bool mShowGradeBeamMaterial = false;

		/// <summary>
		/// Stored plate toggle; the ShowPlates getter also requires the foundation to have a
		/// boundary.
		/// </summary>
		private bool mShowPlates = true;

		private DesignViewResult mPlateDesignResultType = DesignViewResult.BearingUnity;
		private ETReinforcingDirection mPlateDirection = ETReinforcingDirection.X;
		private ETReinforcingLayer mPlateLayer = ETReinforcingLayer.Bottom;
		private ReinforcingPatternBoundary mPlateReinforcingPatternBoundary = ReinforcingPatternBoundary.ByPlates;
		private bool mShowPlateName = false;
		private bool mShrinkPlates = false;
		private bool mUseSlabColorBands = false;
		/// <summary>
		/// Number of slab colour bands; Read clamps loaded values into 3 through 10, the same
		/// bounds given by the IntValueRange on SlabResultColorBands.
		/// </summary>
		private int mSlabResultColorBands = 3;

		private bool mShowPiles = true;
		private bool mShowPileName = false;
		NameFilter mPileNameFilter = new NameFilter();
		private bool mShowPiers = true;
		private bool mShowPierName = false;
		NameFilter mPierNameFilter = new NameFilter();

		private bool mShowPunchingBoundaries = true;
		/// <summary>
		/// No initializer here; the private constructor sets column lines shown and model hidden.
		/// </summary>
		private bool mShowColumnLines;
		private bool mShowModel;

		/// <summary>
		/// Backing field of the lazily created shared instance returned by Filter; ResetInstance
		/// clears it.
		/// </summary>
		private static DesignFilter mInstance;
		/// <summary>
		/// "Controlling" followed by the title of each limit state in LimitStates order; it is the
		/// GBUnityDisplay drop-down list, and index 0 is that property's default.
		/// </summary>
		private static ImmutableArray<string> mBeamUnityNames = ImmutableArray.ToImmutableArray(MoreLinq.cons("Controlling", ConcreteBeamCheckProcess.LimitStates.Select(ConcreteBeamCheckProcess.LimitStateTitle)));

		/// <summary>
		/// Copies every stored setting of this class from f without raising any notification;
		/// callers raise them afterwards, as ReplaceFilter does. Name filters are assigned from f
		/// rather than rebuilt through SetFilter.
		/// </summary>
		private void CopyFilter(DesignFilter f)
		{
			mShowGradeBeams = f.mShowGradeBeams;

			mShowPlateUnityValue = f.mShowPlateUnityValue;
			mShowPileUnityValue = f.mShowPileUnityValue;
			mShowPierUnityValue = f.mShowPierUnityValue;
			mShowGradeBeamUnityValue = f.mShowGradeBeamUnityValue;
			mShowUnityLegend = f.mShowUnityLegend;

			mGBUnity = f.mGBUnity;

			mShowMemberName = f.mShowMemberName;
			mGradeBeamNameFilter = f.mGradeBeamNameFilter;
			mShowModeledShape = f.mShowModeledShape;
			mShowGradeBeamMaterial = f.mShowGradeBeamMaterial;

			mShowPlates = f.mShowPlates;
			mPlateDesignResultType = f.mPlateDesignResultType;
			mPlateDirection = f.mPlateDirection;
			mPlateLayer = f.mPlateLayer;
			mPlateReinforcingPatternBoundary = f.mPlateReinforcingPatternBoundary;
			mShowPlateName = f.mShowPlateName;
			mShrinkPlates = f.mShrinkPlates;
			mUseSlabColorBands = f.mUseSlabColorBands;
			mSlabResultColorBands = f.mSlabResultColorBands;

			mShowPiles = f.mShowPiles;
			mShowPileName = f.mShowPileName;
			mPileNameFilter = f.mPileNameFilter;
			mShowPiers = f.mShowPiers;
			mShowPierName = f.mShowPierName;
			mPierNameFilter = f.mPierNameFilter;
			mShowPunchingBoundaries = f.mShowPunchingBoundaries;
			mShowColumnLines = f.mShowColumnLines;
			mShowModel = f.mShowModel;
		}

		/// <summary>
		/// Private, so the defaults are reached only through the Filter singleton; separate copies
		/// come from the public copy constructor instead.
		/// </summary>
		private DesignFilter()
		{
			// Starts the grade beam display on the first drop-down entry, "Controlling".
			mGBUnity = mBeamUnityNames[0];
			mGradeBeamNameFilter.ResetFilter();
			mShowUnityLegend = true;
			mShowModeledShape = false;
			mShowGradeBeamMaterial = false;
			mShowPlateName = false;
			mShrinkPlates = false;

			mShowPiles = true;
			mShowPileName = false;

			mShowPiers = true;
			mShowPierName = false;

			mShowPunchingBoundaries = true;
			mShowColumnLines = true;
			mPlateReinforcingPatternBoundary = ReinforcingPatternBoundary.ByPlates;
			mPlateDesignResultType = DesignViewResult.BearingUnity;
			mPlateDirection = ETReinforcingDirection.X;
			mPlateLayer = ETReinforcingLayer.Bottom;
			mShowModel = false;
		}

		/// <summary>
		/// Constructs a new filter with the settings of the given filter.
		/// </summary>
		public DesignFilter(DesignFilter f) : base(f)
		{
			// base(f) has already copied the base class settings; CopyFilter then copies this
			// class's fields.
			CopyFilter(f);
		}
		
		/// <summary>
		/// Returns a reference to the filter singleton instance where any single change can be experienced by all users.
		/// </summary>
		[Browsable(false)]
		public static DesignFilter Filter => (mInstance ?? (mInstance = new DesignFilter()));

		/// <summary>
		/// Replaces the current filter instance with a new one.
		/// </summary>
		/// <param name="filter"></param>
		public static void ReplaceFilter(DesignFilter filter)
		{
			// Copies into the existing shared instance instead of swapping the reference, so code
			// holding Filter keeps seeing the same object; one PlateResultType notification
			// follows the whole copy, with none per property.
			mInstance.CopyFilter(filter);
			mInstance.OnFilterPropertyChanged(nameof(PlateResultType));
		}

		/// <summary>
		/// Resets the instance to the default values.
		/// </summary>
		public static void ResetInstance()
		{
			// The next Filter access builds a fresh instance with defaults; references obtained
			// earlier keep pointing at the old object.
			mInstance = null;
		}

		/// <summary>
		/// A change has occurred.
		/// </summary>
		/// <param name="change"></param>
		public void OnChange(Change change)
		{
			// Automatically switch the boundary to ByPlates if the Areas
			// are changed such that Reinforcement would now vary.
			if (change.Type == ChangeType.Data && change.AddedModifiedOrRemoved.OfType<Area>().Any())
			{
				// Runs only for data changes that add, modify or remove at least one Area.
				UpdatePlatePatternBoundary();
			}
		}

		/// <summary>
		/// Updates the boundary to ByPlates in the case when 
		/// reinforcement varies over the non-hole Areas.
		/// </summary>
		private void UpdatePlatePatternBoundary()
		{
			// When reinforcement varies, "By Column Lines" is no longer offered, so the boundary
			// goes to ByPlates; assigning through the property raises a notification only if the
			// stored value was different.
			if (ReinforcementVaries())
			{
				PlatePatternBoundary = ReinforcingPatternBoundary.ByPlates;
			}
		}

		/// <summary>
		/// Show or Hide Column Lines
		/// </summary>
		[Description("Show or hide column lines in the graphic view.")]
		[BooleanText("Shown", "Hidden")]
		[DisplayName("Column Lines")]
		[Category("Show or Hide")]
		public bool ShowColumnLines
		{
			// Returns the stored flag directly, with no project check.
			get => mShowColumnLines;
			set
			{
				// Same pattern in every setter below: compare with the stored field, store, then
				// notify, so assigning an unchanged value raises nothing.
				if(mShowColumnLines != value)
				{
					mShowColumnLines = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Plates
		/// </summary>
		[Description("Show or hide foundation plates in the graphic view.")]
		[BooleanText("Shown", "Hidden")]
		[DisplayName("Plates")]
		[Category("Show or Hide")]
		public bool ShowPlates
		{
			// Reads false whenever the foundation has no boundary, even when the stored flag is
			// true; the setter compares against the stored flag, not this getter, so setting true
			// in that state still stores and notifies.
			get => (mShowPlates && VF.Controller.Project.Model.Foundation.HasABoundary);
			set
			{ 
				if(mShowPlates != value)
				{
					mShowPlates = value;
					OnFilterPropertyChanged();
				}
			}
		}



		/// <summary>
		/// Show or Hide Grade Beams
		/// </summary>
		[Category("Show or Hide")]
		[Description("Show or hide grade beams in the graphic view. Shift+Click to show just grad beams.")]
		[BooleanText("Shown", "Hidden")]
		[DisplayName("Grade Beams")]
		public bool ShowGradeBeams
		{
			// Reads false when the project has no grade beams, whatever is stored; e.g. a stored
			// true with zero grade beams shows as false.
			get => mShowGradeBeams && VF.Controller.Project.GradeBeams.Any();
			set
			{
				if(mShowGradeBeams != value)
				{
					mShowGradeBeams = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Punching Shear Boundaries
		/// </summary>
		[Category("Show or Hide")]
		[Description("Show or hide punching shear boundaries in the graphic view.")]
		[DisplayName("Punching Shear")]
		[BooleanText("Shown", "Hidden")]
		public bool ShowPunchingBoundaries
		{
			get => mShowPunchingBoundaries;
			set
			{
				if(mShowPunchingBoundaries != value)
				{
					mShowPunchingBoundaries = value;
					OnFilterPropertyChanged();
				}
				
			}
		}

		/// <summary>
		/// Show or Hide Piles
		/// </summary>
		[Category("Show or Hide")]
		[Description("Show or hide piles in the graphic view. Shift+Click to show just piles.")]
		[BooleanText("Shown", "Hidden")]
		[DisplayName("Piles")]
		public bool ShowPiles
		{
			// Reads false when the project has no design piles, whatever is stored.
			get => mShowPiles && VF.Controller.Project.Design.DesignPiles.Any();
			set
			{
				if(mShowPiles != value)
				{
					mShowPiles = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Piers
		/// </summary>
		[Category("Show or Hide")]
		[DisplayName("Piers")]
		[Description("Show or hide piers in the graphic view. Shift+Click to show just piers.")]
		[BooleanText("Shown", "Hidden")]
		public bool ShowPiers
		{
			// Reads false when the project has no design piers, whatever is stored.
			get => mShowPiers && VF.Controller.Project.Design.DesignPiers.Any();
			set
			{
				if(mShowPiers != value)
				{
					mShowPiers = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show one or more floating legends
		/// </summary>
		[Category("Show or Hide")]
		[DisplayName("Legend")]
		[Description("Toggles the floating legends in the Design View. The legend helps you interpret Unity Check colors.")]
		[BooleanText("Yes", "No")]
		public bool ShowUnityLegend
		{
			get => mShowUnityLegend;
			set
			{
				if(mShowUnityLegend != value)
				{
					mShowUnityLegend = value;
					OnFilterPropertyChanged(nameof(ShowUnityLegend), null);
				}
			}
		}

		/// <summary>
		/// Show or Hide Model Items
		/// </summary>
		[Description("Show or hide model objects in the design view.")]
		[DisplayName("Model")]
		[Category("Show or Hide")]
		[BooleanText("Shown", "Hidden")]
		public bool ShowModel
		{
			get => mShowModel;
			set
			{
				if(mShowModel != value)
				{
					mShowModel = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Load Shapes
		/// </summary>
		[BooleanText("Shown", "Hidden")]
		[Category("Show or Hide")]
		[Description("Show or hide contributing loads in the design view.")]
		[DisplayName("Loads")]
		public bool ShowLoads
		{
			// The value lives in ModelFilter's shared instance and is not stored here; this setter
			// raises no notification of its own.
			get => ModelFilter.Filter.ShowLoads;
			set
			{
				// Assigns only on a real change, so ModelFilter's setter is not called for an
				// unchanged value.
				if(value != ModelFilter.Filter.ShowLoads)
				{
					ModelFilter.Filter.ShowLoads = value;
				}
			}
		}
		#region Grade Beam

		/// <summary>
		/// GB Display
		/// </summary>
		[StringComboBox]
		[Category("Grade Beam Details")]
		[DisplayName("Design Information")]
		[Description("Select a particular grade beam design limit state to display graphically.")]
		public string GBUnityDisplay
		{
			// The selected entry is normally one of mBeamUnityNames, the list offered by
			// StringDropDownOptions.
			get => mGBUnity;
			set
			{
				if(mGBUnity != null)
				{
					mGBUnity = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// GB Unity Type value
		/// </summary>
		[Browsable(false)]
		public CheckType? GBUnityType => ConcreteBeamCheckProcess.TryParse(GBUnityDisplay);


		/// <summary>
		/// Show or Hide Grade Beam Labels
		/// </summary>
		[BooleanText("Shown", "Hidden")]
		[Description("Displays grade beam names. Hint: Good names make it easier to keep track \r\nof results. There are also powerful name filtering options available.")]
		[DisplayName("Beam Name")]
		[Category("Grade Beam Details")]
		public bool ShowMemberName
		{
			get => mShowMemberName;
			set
			{
				if(mShowMemberName != value)
				{
					mShowMemberName = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Grade beam name filter
		/// </summary>
		[Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
		[Category("Grade Beam Details")]
		[DisplayName("  Name Filter")]
		public string GradeBeamNameFilter
		{
			// Text of the grade beam name filter; the setter reparses it through SetFilter only
			// when the text differs.
			get => mGradeBeamNameFilter.FilterString;
			set
			{
				if(mGradeBeamNameFilter.FilterString != value)
				{
					mGradeBeamNameFilter.SetFilter(value);
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Grade Beam Shape
		/// </summary>
		[DisplayName("Beam Shape")]
		[Category("Grade Beam Details")]
		[BooleanText("Shown", "Hidden")]
		[Description("Toggles the name of the beam shape.")]
		public bool ShowModeledShape
		{
			get => mShowModeledShape;
			set
			{
				if(mShowModeledShape != value)
				{
					mShowModeledShape = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Grade Beam Material
		/// </summary>
		[Description("Toggles the material name. Steel, Wood, Concrete, Aluminum, Masonry, or Other.")]
		[Category("Grade Beam Details")]
		[DisplayName("Material")]
		[BooleanText("Shown", "Hidden")]
		public bool ShowGradeBeamMaterial
		{
			get => mShowGradeBeamMaterial;
			set
			{
				if(mShowGradeBeamMaterial != value)
				{
					mShowGradeBeamMaterial = value;
					// Listeners are notified under the name "ShowMemberMaterial", not this
					// property's own name.
					OnFilterPropertyChanged("ShowMemberMaterial");
				}
			}
		}

		/// <summary>
		/// Show or Hide Grade Beam Unity Value
		/// </summary>
		[DisplayName("Unity Values")]
		[Category("Grade Beam Details")]
		[Description("Shows text for all grade beam design values.")]
		public bool ShowGradeBeamUnityValue
		{
			get => mShowGradeBeamUnityValue;
			set
			{
				if(mShowGradeBeamUnityValue != value)
				{
					mShowGradeBeamUnityValue = value;
					OnFilterPropertyChanged(nameof(ShowGradeBeamUnityValue), null);
				}
			}
		}
		#endregion
		#region Plates

		/// <summary>
		/// Plate Results Type
		/// </summary>
		[Description("What type of design information is to be displayed.")]
		[DisplayName("Design Information")]
		[Category("Slab Details")]
		public DesignViewResult PlateResultType
		{
			// Choosing SteelSuggested or SteelRequired changes which slab rows Visible shows and
			// what PlatePatternBoundary returns.
			get => mPlateDesignResultType;
			set
			{
				if(mPlateDesignResultType != value)
				{
					mPlateDesignResultType = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Plate pattern boundary.
		/// </summary>
		[DisplayName("Pattern Boundary")]
		[Category("Slab Details")]
		[Description("This value allows you to vary how plate reinforcing patterns to be grouped.")]
		public ReinforcingPatternBoundary PlatePatternBoundary
		{
			// With PlateResultType BearingUnity this returns ByPlates whatever is stored; with
			// SteelSuggested it returns the stored choice. The setter writes the stored field
			// regardless, so a chosen boundary reappears when SteelSuggested is selected again.
			get => PlateResultType == DesignViewResult.SteelSuggested ? mPlateReinforcingPatternBoundary : ReinforcingPatternBoundary.ByPlates;
			set
			{
				if(mPlateReinforcingPatternBoundary != value)
				{
					mPlateReinforcingPatternBoundary = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Plate Reinforcing Direction
		/// </summary>
		[Category("Slab Details")]
		[DisplayName("  Direction")]
		[Description("Reinforcing direction to be displayed.")]
		public ETReinforcingDirection PlateReinforcingDirection
		{
			get => mPlateDirection;
			set
			{
				if(mPlateDirection != value)
				{
					mPlateDirection = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Plate Reinforcing Layer
		/// </summary>
		[Category("Slab Details")]
		[DisplayName("  Layer")]
		[Description("Reinforcing layer to be displayed.")]
		public ETReinforcingLayer PlateReinforcingLayer
		{
			get => mPlateLayer;
			set
			{
				if(mPlateLayer != value)
				{
					mPlateLayer = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Plate Labels and IDs
		/// </summary>
		[DisplayName("Name")]
		[BooleanText("Shown", "Hidden")]
		[Description("Displays plate names on each and every plate. This can get ugly very quickly if you \r\nhave a lot of plates. Hint: With plates it is very good to use the Model | Rename \r\nfunction to name plates systematically. Select plates and name them in groups, such as \r\nW for wall, B for base, etc. This will help you to filter the display and locate results.")]
		[Category("Slab Details")]
		public bool ShowPlateName
		{
			get => mShowPlateName;
			set
			{
				if(mShowPlateName != value)
				{
					mShowPlateName = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Shrink Plate Element outlines
		/// </summary>
		[BooleanText("Yes", "No")]
		[Category("Show Mesh")]
		[Description("Draws plate elements sightly smaller so that you can see all sides of the plate.\r\nThis may help you see holes in the mesh more easily")]
		[DisplayName("Element Boundaries")]
		public bool ShrinkPlates
		{
			get => mShrinkPlates;
			set
			{
				if(mShrinkPlates != value)
				{
					mShrinkPlates = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Use Slab Result Color Bands
		/// </summary>
		[Description("Use distinct color bands for color display of slab results.")]
		[Category("Slab Results")]
		[DisplayName("Color Bands")]
		public bool UseSlabResultColorBands
		{
			get => mUseSlabColorBands;
			set
			{
				if(mUseSlabColorBands != value)
				{
					mUseSlabColorBands = value;
					OnFilterPropertyChanged(nameof(UseSlabResultColorBands), null);
				}
			}
		}

		/// <summary>
		/// # Slab Result Color Bands
		/// </summary>
		[DisplayName("# Color Bands")]
		[Category("Slab Results")]
		[IntValueRange(10, 3)]
		[Description("The number of color bands to use.")]
		public int SlabResultColorBands
		{
			// Stored count, kept within 3 through 10 when read from a file.
			get => mSlabResultColorBands;
			set
			{
				if(mSlabResultColorBands != value)
				{
					mSlabResultColorBands = value;
					OnFilterPropertyChanged(nameof(SlabResultColorBands), null);
				}
			}
		}

		/// <summary>
		/// Show or Hide Slab Unity Value
		/// </summary>
		[DisplayName("Unity Values")]
		[Category("Slab Results")]
		[Description("Shows text for all plate values.")]
		public bool ShowPlateUnityValue
		{
			get => mShowPlateUnityValue;
			set
			{
				if(mShowPlateUnityValue != value)
				{
					mShowPlateUnityValue = value;
					OnFilterPropertyChanged(nameof(ShowPlateUnityValue), null);
				}
			}
		}
		#endregion
		#region Pile

		/// <summary>
		/// Show or Hide Pile Labels
		/// </summary>
		[Description("Displays pile names. Hint: Good names make it easier to keep track \r\nof results. There are also powerful name filtering options available.")]
		[BooleanText("Shown", "Hidden")]
		[Category("Pile Details")]
		[DisplayName("Pile Name")]
		public bool ShowPileName
		{
			get => mShowPileName;
			set
			{
				if(mShowPileName != value)
				{
					mShowPileName = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Pile name filter
		/// </summary>
		[DisplayName("  Name Filter")]
		[Category("Pile Details")]
		[Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
		public string PileNameFilter
		{
			get => mPileNameFilter.FilterString;
			set
			{
				if(mPileNameFilter.FilterString != value)
				{
					mPileNameFilter.SetFilter(value);
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Pile Unity Value
		/// </summary>
		[Category("Pile Details")]
		[Description("Shows text for all pile values.")]
		[DisplayName("Unity Values")]
		public bool ShowPileUnityValue
		{
			get => mShowPileUnityValue;
			set
			{
				if(mShowPileUnityValue != value)
				{
					mShowPileUnityValue = value;
					OnFilterPropertyChanged(nameof(ShowPileUnityValue), null);
				}
			}
		}
		#endregion
		#region Piers

		/// <summary>
		/// Show or Hide Pier Labels
		/// </summary>
		[DisplayName("Pier Name")]
		[Category("Pier Details")]
		[Description("Displays pier names. Hint: Good names make it easier to keep track \r\nof results. There are also powerful name filtering options available.")]
		[BooleanText("Shown", "Hidden")]
		public bool ShowPierName
		{
			get => mShowPierName;
			set
			{
				if(mShowPierName != value)
				{
					mShowPierName = value;
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Pier name filter
		/// </summary>
		[DisplayName("  Name Filter")]
		[Category("Pier Details")]
		[Description("Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n     A, B = Show if name starts with A or B\r\n     !C, D = Hide if name starts with C or D\r\nFor full 'regular expression syntax' prefix with @")]
		public string PierNameFilter
		{
			get => mPierNameFilter.FilterString;
			set
			{
				if(mPierNameFilter.FilterString != value)
				{
					mPierNameFilter.SetFilter(value);
					OnFilterPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Show or Hide Pier Unity Value
		/// </summary>
		[Category("Pier Details")]
		[Description("Shows text for all pier values.")]
		[DisplayName("Unity Values")]
		public bool ShowPierUnityValue
		{
			get => mShowPierUnityValue;
			set
			{
				if(mShowPierUnityValue != value)
				{
					mShowPierUnityValue = value;
					OnFilterPropertyChanged(nameof(ShowPierUnityValue), null);
				}
			}
		}
		#endregion

		/// <summary>
		/// Show property display
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="categoryName"></param>
		/// <returns></returns>
		public override bool Visible(string propertyName, string categoryName)
		{
			// With no project open every row is hidden, so the project lookups below only run with
			// a project present.
			if(VF.Controller.IsProjectOpen)
			{
				#region Visibility of categories
				// Category checks run first and can only hide a row; a row whose category passes
				// goes on to the property rules.
				if(categoryName == "Grade Beam Details")
				{
					// Hidden when grade beams are toggled off or the design has no members.
					if(!ShowGradeBeams || VF.Controller.Project.Design.DesignMembers.Count() < 1)
					{
						return false;
					}
				}

				if(categoryName == "Slab Details")
				{
					// ShowPlates already folds in the foundation boundary check.
					if(!ShowPlates)
					{
						return false;
					}
				}

				if(categoryName == "Pile Details")
				{
					// Hidden when piles are toggled off or the design has no piles.
					if(!ShowPiles || VF.Controller.Project.Design.DesignPiles.Count() < 1)
					{
						return false;
					}
				}

				if(categoryName == "Pier Details")
				{
					// Hidden when piers are toggled off or the design has no piers.
					if(!ShowPiers || VF.Controller.Project.Design.DesignPiers.Count() < 1)
					{
						return false;
					}
				}

				if(categoryName == "Slab Results")
				{
					// Hides the whole Slab Results category for SteelSuggested. Example:
					// UseSlabResultColorBands sits in that category, so although its own rule
					// accepts SteelSuggested or SteelRequired, it ends up visible only for
					// SteelRequired.
					if(!ShowPlates || PlateResultType == DesignViewResult.SteelSuggested)
					{
						return false;
					}
				}
				#endregion
				#region Visibility of properties
				switch(propertyName)
				{
					case "WireFrameOverlay":
						// The wireframe row is hidden unless mPictureView is set; when it is set,
						// the row falls through to the base rules.
						if(!mPictureView)
						{
							return false;
						}
						break;

					case nameof(ShowGradeBeams):
						// The grade beam toggle row appears only when the design has members.
						return VF.Controller.Project.Design.DesignMembers.Count() > 0;

					case nameof(PlatePatternBoundary):
						// Matches the getter, which ignores the stored boundary for any other
						// result type.
						return PlateResultType == DesignViewResult.SteelSuggested;

					case nameof(PlateReinforcingDirection):
						return PlateResultType == DesignViewResult.SteelSuggested || PlateResultType == DesignViewResult.SteelRequired;

					case nameof(UseSlabResultColorBands):
						return PlateResultType == DesignViewResult.SteelSuggested || PlateResultType == DesignViewResult.SteelRequired;

					case nameof(PlateReinforcingLayer):
						// The layer row is also hidden when the project uses a single
						// reinforcement layer, since only one layer can then be shown.
						return (PlateResultType == DesignViewResult.SteelSuggested || PlateResultType == DesignViewResult.SteelRequired) &&
								!VF.Controller.Project.UseOneLayer;

					case nameof(ShowPiles):
						return VF.Controller.Project.Design.DesignPiles.Count() > 0;

					case nameof(ShowPiers):
						return VF.Controller.Project.Design.DesignPiers.Count() > 0;

					case nameof(SlabResultColorBands):
						// The band count matters only while colour bands are on.
						return UseSlabResultColorBands;

					case nameof(ShowLoads):
						// The loads row appears only while model objects are shown.
						return ShowModel;
				}
				#endregion

				// Every other property, and every property not hidden above, follows the base
				// rules.
				return base.Visible(propertyName, categoryName);
			}

			return false;
		}

		/// <summary>
		/// Enum converter for plate result type
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			// Returns the label map for the named enum property; names not handled here go to the
			// base.
			if(propertyName == nameof(PlateResultType))
			{
				return mETPlateDesignResultTypeConverter;
			}

			if(propertyName == nameof(PlateReinforcingDirection))
			{
				return mETReinforcingDirectionConverter;
			}

			if(propertyName == nameof(PlateReinforcingLayer))
			{
				return mETReinforcingLayerConverter;
			}

			if(propertyName == nameof(PlatePatternBoundary))
			{
				// Example: two non-hole areas with different slab reinforcement give the list
				// without "By Column Lines"; equal reinforcement gives the full list.
				return ReinforcementVaries() ? mReinforcingPatternBoundaryMap_NoColumnLines : mReinforcingPatternBoundaryMap;
			}

			return base.EnumConverter(propertyName);
		}

		/// <summary>
		/// String dropdown options.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public override IReadOnlyList<string> StringDropDownOptions(string propertyName)
		{
			if(propertyName == nameof(GBUnityDisplay))
			{
				// Offers "Controlling" and each limit state title as grade beam display choices.
				return mBeamUnityNames;
			}

			return base.StringDropDownOptions(propertyName);
		}

		/// <summary>
		/// Category Expansion Check
		/// </summary>
		/// <param name="categoryName"></param>
		/// <returns></returns>
		public override bool CategoryStartsExpanded(string categoryName)
		{
			// Only the categories named here have a fixed starting state; any other name is
			// decided by the base class.
			if(categoryName == "Show or Hide")
			{
				return true;
			}
			else if(categoryName == "Design Display")
			{
				return true;
			}
			else if(categoryName == "Grade Beam Details")
			{
				return false;
			}
			else if(categoryName == "Slab Details")
			{
				return true;
			}
			else if(categoryName == "Window Options")
			{
				return true;
			}
			else if(categoryName == "Connection Details")
			{
				return false;
			}

			return base.CategoryStartsExpanded(categoryName);
		}

		/// <summary>
		/// Does this object pass the name filter if there is one?
		/// </summary>
		/// <param name="dataObject"></param>
		/// <returns></returns>
		public override bool PassesNameFilter(IBaseData dataObject)
		{
			// Chooses the name filter by the object's runtime type: design members use the grade
			// beam filter.
			if(dataObject is DesignMember)
			{
				return mGradeBeamNameFilter.IsMatch(dataObject.Name);
			}
			if(dataObject is DesignPile)
			{
				return mPileNameFilter.IsMatch(dataObject.Name);
			}
			if(dataObject is DesignPier)
			{
				return mPierNameFilter.IsMatch(dataObject.Name);
			}
			// Any other kind of object always passes.
			return true;
		}

		private static bool ReinforcementVaries()
		{
			// Compares the SlabReinforcement of every non-hole area through Varies; holes are left
			// out, so their reinforcement never forces ByPlates or removes the column line choice.
			return VF.Controller.Project.Areas.Where(a => !a.IsHole).Select(a => a.SlabReinforcement).Varies();
		}

		/// <summary>
		/// Write the filter.
		/// </summary>
		/// <param name="stream"></param>
		public override void Write(BinaryWriter stream)
		{
			// Leading version tag; Read checks it with CheckVersion and the trailing copy with
			// DoubleCheckVersion. Field order here must match Read one for one; a new field needs
			// a new tag here and at the end, plus a version branch in Read.
			stream.Write(20180620);
			// Base class settings come before this class's fields in the stream.
			base.Write(stream);
			stream.Write(mShowGradeBeams);
			stream.Write(mShowUnityLegend);
			// BinaryWriter rejects a null string, so mGBUnity must hold a value when this runs;
			// the constructor and Read both give it one.
			stream.Write(mGBUnity);
			stream.Write(mShowMemberName);
			mGradeBeamNameFilter.Write(stream);
			stream.Write(mShowModeledShape);
			stream.Write(mShowGradeBeamMaterial);
			stream.Write(mShowPlateName);
			stream.Write(mShrinkPlates);
			stream.Write(mShowPlateUnityValue);
			stream.Write(mShowPileUnityValue);
			stream.Write(mShowGradeBeamUnityValue);
			// Enums are stored as their int values, and Read casts them back.
			stream.Write((int)mPlateDesignResultType);
			stream.Write((int)mPlateDirection);
			stream.Write((int)mPlateLayer);
			stream.Write((int)mPlateReinforcingPatternBoundary);
			stream.Write(mUseSlabColorBands);
			stream.Write(mSlabResultColorBands);
			stream.Write(mShowPiles);
			stream.Write(mShowPileName);
			mPileNameFilter.Write(stream);
			stream.Write(mShowPiers);
			stream.Write(mShowPierName);
			mPierNameFilter.Write(stream);
			stream.Write(mShowPierUnityValue);
			stream.Write(mShowPunchingBoundaries);
			stream.Write(mShowColumnLines);
			stream.Write(mShowModel);
			// Trailing copy of the tag, checked by DoubleCheckVersion after all fields are read.
			stream.Write(20180620);
		}

		/// <summary>
		/// Read the filter
		/// </summary>
		/// <param name="stream"></param>
		public override void Read(BinaryReader stream)
		{
			// Reads the leading tag under the "VADesignFilter" label and returns the stream's
			// version, which drives the branches below for older files.
			int version = ReadFile.CheckVersion(stream, "VADesignFilter", 20180620);
			base.Read(stream);
			mShowGradeBeams = stream.ReadBoolean();
			mShowUnityLegend = stream.ReadBoolean();
			// Files written before the current tag carry no grade beam display string, so the
			// first entry, "Controlling", is used and nothing is consumed from the stream.
			mGBUnity = version < 20180620 ? mBeamUnityNames[0] : stream.ReadString();
			mShowMemberName = stream.ReadBoolean();
			mGradeBeamNameFilter.Read(stream);
			mShowModeledShape = stream.ReadBoolean();
			mShowGradeBeamMaterial = stream.ReadBoolean();
			mShowPlateName = stream.ReadBoolean();
			mShrinkPlates = stream.ReadBoolean();
			mShowPlateUnityValue = stream.ReadBoolean();
			mShowPileUnityValue = stream.ReadBoolean();
			mShowGradeBeamUnityValue = stream.ReadBoolean();
			mPlateDesignResultType = (DesignViewResult)stream.ReadInt32();
			mPlateDirection = (ETReinforcingDirection)stream.ReadInt32();
			mPlateLayer = (ETReinforcingLayer)stream.ReadInt32();
			mPlateReinforcingPatternBoundary = (ReinforcingPatternBoundary)stream.ReadInt32();
			mUseSlabColorBands = stream.ReadBoolean();
			mSlabResultColorBands = stream.ReadInt32();

			// Keeps the count within 3 through 10: e.g. a stored 12 becomes 10 and a stored 1
			// becomes 3, while 5 stays 5.
			if(mSlabResultColorBands > 10)
			{
				mSlabResultColorBands = 10;
			}
			else if(mSlabResultColorBands < 3)
			{
				mSlabResultColorBands = 3;
			}

			mShowPiles = stream.ReadBoolean();
			mShowPileName = stream.ReadBoolean();
			mPileNameFilter.Read(stream);
			// Files older than the pier version carry no pier fields: piers are shown, their names
			// and unity text are hidden, and mPierNameFilter keeps its current state because
			// nothing is read for it.
			if(version < 20180501)
			{
				mShowPiers = true;
				mShowPierName = false;
				mShowPierUnityValue = false;
			}
			else
			{
				mShowPiers = stream.ReadBoolean();
				mShowPierName = stream.ReadBoolean();
				mPierNameFilter.Read(stream);
				mShowPierUnityValue = stream.ReadBoolean();
			}

			mShowPunchingBoundaries = stream.ReadBoolean();
			mShowColumnLines = stream.ReadBoolean();
			// The model toggle appears only from this version on; older files leave model objects
			// hidden.
			if(version >= 20160808)
			{
				mShowModel = stream.ReadBoolean();
			}
			else
			{
				mShowModel = false;
			}
			// Checks the trailing tag against the version read at the start, so a difference in
			// field order between Write and Read surfaces here.
			ReadFile.DoubleCheckVersion(stream, version);

			// Fields were set directly, bypassing the setters, so one property change notification
			// is raised after loading instead of one per field.
			OnPropertyChanged("");
			#region Version notes
			/*
			 * 20180620 added beam control to design filter.
			 */
			#endregion
		}
	}
}
