/*
 * Serves as the base for view filters, holding window display options and deciding whether a data
 * object is visible through the subclass's name filter. Each option setter stores a new value only
 * when it differs, then raises a property-changed notification and passes a FilterChange to the
 * broadcast delegate. That delegate does nothing until SetChangeDelegate installs a real one.
 * Write and Read stream the options in one fixed order between two version numbers. Read ends with
 * a single notification after all values are replaced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using IXRARIX.Core.Interfaces;
using IXRARIX.Core.Utility;
using IXRARIX.Data;
using IXRARIX.UI.Filters;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation
{
	public abstract class BaseFilter : UIObject, IBaseFilter
	{
		/// <summary>
		/// Starts as an empty lambda, so notifications before SetChangeDelegate is called are
		/// dropped rather than failing on null.
		/// </summary>
		private Action<Change> mBroadCaster;
		/// <summary>
		/// Static, so this value is shared by every filter instance; each call to the parameterless
		/// constructor resets it for all of them.
		/// </summary>
		private static bool mShowProjectTitle;
		private static bool mShowAxes;
		private GraphicQuality mDrawingQuality;
		protected bool mPictureView;
		private static bool mFlyByTips;
		/// <summary>
		/// Static like the title, axes and fly-by flags: Read or a setter on any one filter changes
		/// the value seen by all filters.
		/// </summary>
		private static bool mViewCube;
		private bool mHighlightMode;
		private ColorMode mColorMode;

		/// <summary>
		/// Maps the display strings shown for the DrawingQuality property to enum values;
		/// EnumConverter returns it by property name.
		/// </summary>
		private static readonly Dictionary<string, Enum> mDrawingQualityConverter = new Dictionary<string, Enum>()
			{
				{ "Picture View", GraphicQuality.PICTURE_VIEW },
				{ "Line Mode", GraphicQuality.LINE_VIEW }
			};

		private static readonly Dictionary<string, Enum> mColorModeConverter = new Dictionary<string, Enum>()
			{
				{ "Default Colors", ColorMode.Default_Colors },
				{ "Named Colors", ColorMode.Name_Colors },
				{ "Material Colors", ColorMode.Material_Colors }
			};

		protected const string NAME_FILTER_DESCRIPTION =
			"Enter a list of names or prefix values to show only those items \r\nmatching the prefix. Examples:\r\n" +
			"     A, B = Show if name starts with A or B\r\n" +
			"     !C, D = Hide if name starts with C or D\r\n" +
			"For full 'regular expression syntax' prefix with @";

		public abstract bool PassesNameFilter(IBaseData data);

		/// <summary>
		/// Writes fields directly instead of through the setters, so construction raises no
		/// notifications. mColorMode is left at its default zero value.
		/// </summary>
		public BaseFilter()
		{
			// be extra careful not to use setter as it causes unexpected behavior
			mBroadCaster = (x) => { };
			mHighlightMode = false;
			mShowProjectTitle = false;
			mShowAxes = true;

			// The drawing quality is derived from the preference so it stays consistent with
			// mPictureView. For example, a preference of true gives PICTURE_VIEW.
			mPictureView = Preferences.ShowPictureView.BoolValue;
			if(mPictureView)
			{
				mDrawingQuality = GraphicQuality.PICTURE_VIEW;
			}
			else
			{
				mDrawingQuality = GraphicQuality.LINE_VIEW;
			}
			mFlyByTips = false;
			mViewCube = true;
		}

		/// <summary>
		/// Copies only the per-instance fields. The static options are shared already, so they need
		/// no copying.
		/// </summary>
		public BaseFilter(BaseFilter f)
		{
			// be extra careful not to use setter as it causes unexpected behavior
			mBroadCaster = (x) => { };
			mHighlightMode = f.mHighlightMode;
			mDrawingQuality = f.mDrawingQuality;
			mPictureView = f.mPictureView;
			mHighlightMode = f.mHighlightMode;
			mColorMode = f.mColorMode;
		}

		[Browsable(false)]
		public GraphicQuality DrawingQuality
		{
			get { return mDrawingQuality; }
		}

		[Browsable(false)]
		public ColorMode ColorMode
		{
			get { return mColorMode; }
		}

		[Browsable(false)]
		public bool HighLightViewMode
		{
			get { return mHighlightMode; }
		}

		/// <summary>
		/// Returns the string-to-enum table for the named property, or defers to the base class for
		/// any other name.
		/// </summary>
		public override IReadOnlyDictionary<string, Enum> EnumConverter(string propertyName)
		{
			if (propertyName == "DrawingQuality")
			{
				return mDrawingQualityConverter;
			}

			if (propertyName == "ModelObjectColors")
			{
				return mColorModeConverter;
			}

			return base.EnumConverter(propertyName);
		}

		[Description("Toggles the display of a descriptive title in the window. (This title is always shown when the window is printed.)")]
		[DisplayName("Title")]
		[IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
		[System.ComponentModel.Category("Window Options")]
		public bool ShowProjectTitle
		{
			get { return mShowProjectTitle; }
			set
			{
				if (mShowProjectTitle != value)
				{
					mShowProjectTitle = value;
					OnFilterPropertyChanged("ShowProjectTitle", null);
				}
			}
		}

		[System.ComponentModel.DisplayName("Axes")]
		[System.ComponentModel.Category("Window Options")]
		[IXRARIX.Core.Utility.Reflection.BooleanText("Shown", "Hidden")]
		[System.ComponentModel.Description("Toggles the display of the global coordinate axes.")]
		public bool ShowAxes
		{
			get { return mShowAxes; }
			set
			{
				if (mShowAxes != value)
				{
					mShowAxes = value;
					OnFilterPropertyChanged("ShowAxes", null);
				}
			}
		}

		[System.ComponentModel.Description("Toggles between stick-figure (faster) or fully rendered (shows member shapes and orientations) views of the model.")]
		[System.ComponentModel.Category("Window Options")]
		[IXRARIX.Core.Utility.Reflection.BooleanText("Yes", "No")]
		[System.ComponentModel.DisplayName("Picture View")]
		public bool PictureView
		{
			get { return mPictureView; }
			// Raises PictureView first, then sets the matching drawing quality and raises
			// DrawingQuality. Listeners therefore get two notifications per change, and the second
			// one sees the updated quality.
			set
			{
				if (mPictureView != value)
				{
					mPictureView = value;
					OnFilterPropertyChanged("PictureView", null);
					if (value)
					{
						mDrawingQuality = GraphicQuality.PICTURE_VIEW;
					}
					else
					{
						mDrawingQuality = GraphicQuality.LINE_VIEW;
					}
					OnFilterPropertyChanged("DrawingQuality", null);
				}
			}
		}

		[System.ComponentModel.DisplayName("Fly-by Information")]
		[IXRARIX.Core.Utility.Reflection.BooleanText("On", "Off")]
		[System.ComponentModel.Category("Window Options")]
		[System.ComponentModel.Description("Toggle whether or not available information is shown when you hover the mouse\r\nover an object in the model. This information can be very helpful and quick for \r\nviewing model/result information, but it might get in your way sometimes.")]
		public bool FlyByTips
		{
			get { return mFlyByTips; }
			set
			{
				if (mFlyByTips != value)
				{
					mFlyByTips = value;
					OnFilterPropertyChanged("FlyByTips", null);
				}
			}
		}

		[System.ComponentModel.Category("Window Options")]
        [System.ComponentModel.Description("Toggle whether or not the view cube is shown.  The view cube allows quick\r\n" +
                                           "             orientation of the model but it might get in your way sometimes.")]
        [IXRARIX.Core.Utility.Reflection.BooleanText("On", "Off")]
		[System.ComponentModel.DisplayName("View Cube")]
		public bool ViewCube
		{
			get { return mViewCube; }
			set
			{
				if (mViewCube != value)
				{
					mViewCube = value;
					OnFilterPropertyChanged("ViewCube", null);
				}
			}
		}

		/// <summary>
		/// Replaces the no-op delegate. The assert flags a null delegate, which would otherwise
		/// fail on the next notification.
		/// </summary>
		public void SetChangeDelegate(Action<Change> broadCastChange)
		{
			Debugging.AssertObject(broadCastChange, "change delegate sent to WindowFilter");
			mBroadCaster = broadCastChange;
		}

		/// <summary>
		/// propertyName defaults to the calling member's name. A null objectType becomes the
		/// runtime type, so a ShowAxes change on a subclass instance broadcasts
		/// FilterChange("ShowAxes", subclass type).
		/// </summary>
		protected void OnFilterPropertyChanged([CallerMemberName] string propertyName = "", Type objectType = null)
		{
			OnPropertyChanged(propertyName);
			if (objectType == null)
			{
				objectType = GetType();
			}
			mBroadCaster(new FilterChange(propertyName, objectType));
		}

		/// <summary>
		/// Virtual so subclasses can add further conditions. Here an object is visible exactly when
		/// it passes the name filter.
		/// </summary>
		public virtual bool Visible(IBaseData dataObj)
		{
			if(!PassesNameFilter(dataObj))
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// The field order must match Read exactly. The leading and trailing version numbers let
		/// Read detect the format and check that it consumed the whole block.
		/// </summary>
		public virtual void Write(BinaryWriter stream)
		{
			stream.Write(20160826);

			stream.Write((int)mDrawingQuality);
			stream.Write(mShowProjectTitle);
			stream.Write(mShowAxes);
			stream.Write(mPictureView);
			stream.Write(mHighlightMode);
			stream.Write(mFlyByTips);
			stream.Write((int)mColorMode);
			stream.Write(mViewCube);

			stream.Write(20160826);	// extra version number
		}

		public virtual void Read(BinaryReader stream)
		{
			// Returns the version found in the stream, which selects the legacy handling below.
			int streamVersion = ReadFile.CheckVersion(stream, "VAFilter", 20160826);

			mDrawingQuality = (GraphicQuality)stream.ReadInt32();
			mShowProjectTitle = stream.ReadBoolean();
			mShowAxes = stream.ReadBoolean();
			mPictureView = stream.ReadBoolean();
			// These reads overwrite the static options too, so loading one filter changes them for
			// every filter.
			mHighlightMode = stream.ReadBoolean();
			mFlyByTips = stream.ReadBoolean();

            // Older streams store a length-prefixed block between the fly-by flag and the color
            // mode. Its length is read and passed to EatTheStream so that it is skipped before the
            // color mode is read.
            if (streamVersion < 20160826)
            {
                int length = stream.ReadInt32();
                ReadFile.EatTheStream(stream, length);
            }
            
			mColorMode = (ColorMode)stream.ReadInt32();
			mViewCube = stream.ReadBoolean();

			// Checks the trailing version number written at the end of Write.
			ReadFile.DoubleCheckVersion(stream, streamVersion);

			// Sends one notification with an empty property name after all fields are replaced,
			// rather than one per property.
			OnFilterPropertyChanged("", null);
        }
		
	}
}
