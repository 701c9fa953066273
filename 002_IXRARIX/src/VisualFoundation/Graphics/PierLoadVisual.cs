/*
 * Draws the loads on one pier as 3D arrows: a straight arrow for each nonzero force Fx, Fy and Fz,
 * and an arc arrow for each nonzero moment Mx and My, with the sign choosing the positive or
 * negative mesh. The ten meshes, the color and the pixel sizes are static and shared by all
 * instances. UpdateStaticObjects rebuilds them from the program's size and color preferences; it
 * runs when InitializeClass or Preferences first finds XLoadArrow null, and again on every
 * PreferencesChangedEvent. RefreshGeometry puts the arrows into one group used by both views, and
 * SetTransformation places that group above the pier through location. GetLoadingText builds the
 * labelled values that feed both Text and FlyOverText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Loads;
using static IXRARIX.UI.Graphics.BaseVisual3D;
using IXRARIX.UI.Graphics;
using IXRARIX.VisualFoundation.Management;
using IXRARIX.Core.Utility;
using IXRARIX.Core.Units;
using IXRARIX.Core.Engineering;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.UI.Utilities;

namespace IXRARIX.VisualFoundation.Graphics
{
  #region  Visual 3D

  /// <summary>
  /// Wraps a single PierLoad; IsVisible depends on whether the currently visible service case
  /// contains that load.
  /// </summary>
  public class PierLoadVisual : VFBaseVisual3D
  {

    /// <summary>
    /// The mesh builders get half of this value, using integer division, so a thickness of 5 px
    /// gives 2.
    /// </summary>
    public static int pierLoadArrowPixelLineThickness;
    public static int pierLoadArrowPixelLength;
    public static Color loadColor;

    private PierLoad mLoad;
		
    /// <summary>
    /// Returned by Preferences and replaced whole by each UpdateStaticObjects call: pixel size 2.0,
    /// with the load color for both brushes.
    /// </summary>
    public static BaseVisual3D.PreferenceData pierLoadPreferences;

    /// <summary>
    /// One mesh per axis and sign. XLoadArrow also acts as the "already built" flag that
    /// InitializeClass and Preferences test, so UpdateStaticObjects must always assign it.
    /// </summary>
    public static MeshGeometry3D XLoadArrow = null, YLoadArrow = null, ZLoadArrow = null,
    XLoadArcArrow = null, YLoadArcArrow = null, NegXLoadArrow = null, NegYLoadArrow = null,
    NegZLoadArrow = null, NegXLoadArcArrow = null, NegYLoadArcArrow = null;

    /// <summary>
    /// Rebuilds the shared statics. Models created earlier keep their old mesh references until
    /// RefreshGeometry runs again.
    /// </summary>
    private static void OnPreferencesChange( object sender, EventArgs args )
    {
      UpdateStaticObjects();
    }

    /// <summary>
    /// Creates placeholder preferences before UpdateStaticObjects has read the color preference,
    /// then subscribes once per type to preference changes.
    /// </summary>
    static PierLoadVisual()
    {
      pierLoadPreferences = new BaseVisual3D.PreferenceData(2.0, new SolidColorBrush(loadColor), new SolidColorBrush(loadColor));
      BaseGraphics.PreferencesChangedEvent += new EventHandler(OnPreferencesChange);
    }
		
    /// <summary>
    /// Sizes and color are read first because every mesh built below is sized from them.
    /// </summary>
    public static void UpdateStaticObjects()
    {
      pierLoadArrowPixelLineThickness = GraphicSizes.PierLoadThickness;
      pierLoadArrowPixelLength = GraphicSizes.PierLoadLength;
      loadColor = ColorUtility.ToMediaColor(ProgramColors.PierLoadColorPreference.ColorValue);

      pierLoadPreferences = new BaseVisual3D.PreferenceData(2.0,
                                        new SolidColorBrush(loadColor),
                                        new SolidColorBrush(loadColor));


      // The straight arrows take the axis direction, the pixel length and half the thickness. The
      // X and Y negatives below reverse the direction vector.
      XLoadArrow = BaseVisual3D.Arrow(new Vector3D(1, 0, 0), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), false, 3);
      YLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 1, 0), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), false, 3);
      ZLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 0, 1), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), false, 3);

      // Within each moment axis, the positive and negative arc arrows differ only in the boolean
      // argument; the direction vector and the final argument are the same.
      XLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(-1, 0, 0), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), true, 0);
      YLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(0, 1, 0), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), false, Math.PI);

      NegXLoadArrow = BaseVisual3D.Arrow(new Vector3D(-1, 0, 0), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), false, 3);
      NegYLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, -1, 0), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), false, 3);
      NegZLoadArrow = BaseVisual3D.Arrow(new Vector3D(0, 0, 1), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), true, 3);

      NegXLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(-1, 0, 0), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), false, 0);
      NegYLoadArcArrow = BaseVisual3D.ArcArrow(new Vector3D(0, 1, 0), pierLoadArrowPixelLength, (pierLoadArrowPixelLineThickness / 2), true, Math.PI);



    }

    /// <summary>
    /// Both views share a single VisualTransform object, so any pixel, selection or offset update
    /// applies to both at once.
    /// </summary>
    public PierLoadVisual( PierLoad load, GraphicObjectLayer layer )
      : base( load, VisualObjectType.MODEL_OBJECT, layer )
    {
      mLoad = load;
			
      lineViewTransform = new VisualTransform(
				VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | 
        VisualTransform.ETTransformType.SELECTION_ALL_EXPANDER | 
        VisualTransform.ETTransformType.OFFSET_TRANSFORM
        );
			
      pictureViewTransform = lineViewTransform;
    }
		
    /// <summary>
    /// Builds the shared meshes only once, when no instance has built them yet.
    /// </summary>
    protected override void InitializeClass()
    {
      if (XLoadArrow == null)
      {
        UpdateStaticObjects();
      }
    }

    //*************************************
    // IsVisible ******************************
    //*************************************
    public bool IsVisible
    {
      // False when no service case is visible. Otherwise true only if that case contains this
      // load.
      get
      {
        bool ret = false;

        LoadCase loadCase = ModelFilter.Filter.VisibleServiceCase;

        if (loadCase != null)
        {
          ret = loadCase.ContainsLoad( mLoad );
        }
        return ret;
      }
    }

    /// <summary>
    /// Also triggers the lazy build, so a read made before InitializeClass still returns
    /// preferences that match built meshes.
    /// </summary>
    protected override PreferenceData Preferences
    {
      get
      {
        if (XLoadArrow == null)
        {
          UpdateStaticObjects();
        }
        return pierLoadPreferences;
      }
    }


    /// <summary>
    /// Rebuilds the children from scratch, one model per nonzero component. For example, Fx = -3
    /// and My = 2 give NegXLoadArrow plus YLoadArcArrow, while a load with every component zero
    /// leaves the group empty.
    /// </summary>
    protected override void RefreshGeometry()
    {

      lineViewVisuals.Children.Clear();

      // This first model is added only when Fx is nonzero. Each later component allocates its own
      // model.
      GeometryModel3D myObject = new GeometryModel3D();
			
      if( DoubleUtility.NotZero( mLoad.Fx ) )
      {
        if( mLoad.Fx >= 0 )
        {
          myObject.Geometry = XLoadArrow;
        }
        else
        {
          myObject.Geometry = NegXLoadArrow;
        }

        myObject.Material = Material;
        myObject.Geometry.Freeze();
        lineViewVisuals.Children.Add( myObject );
      }

      if( DoubleUtility.NotZero( mLoad.Fy ) )
      {
        myObject = new GeometryModel3D();
        if( mLoad.Fy >= 0 )
        {
          myObject.Geometry = YLoadArrow;
        }
        else
        {
          myObject.Geometry = NegYLoadArrow;
        }

        myObject.Material = Material;
        myObject.Geometry.Freeze();
        lineViewVisuals.Children.Add( myObject );
      }

      if( DoubleUtility.NotZero( mLoad.Fz ) )
      {
        myObject = new GeometryModel3D();
        if( mLoad.Fz >= 0 )
        {
          myObject.Geometry = ZLoadArrow;
        }
        else
        {
          myObject.Geometry = NegZLoadArrow;
        }

        myObject.Material = Material;
        myObject.Geometry.Freeze();
        lineViewVisuals.Children.Add( myObject );
      }

      if( DoubleUtility.NotZero( mLoad.Mx ) )
      {
        myObject = new GeometryModel3D();
        if( mLoad.Mx >= 0 )
        {
          myObject.Geometry = XLoadArcArrow;
        }
        else
        {
          myObject.Geometry = NegXLoadArcArrow;
        }

        myObject.Material = Material;
        myObject.Geometry.Freeze();
        lineViewVisuals.Children.Add( myObject );
      }

      if( DoubleUtility.NotZero( mLoad.My ) )
      {
        myObject = new GeometryModel3D();
        if( mLoad.My >= 0 )
        {
          myObject.Geometry = YLoadArcArrow;
        }
        else
        {
          myObject.Geometry = NegYLoadArcArrow;
        }

        myObject.Material = Material;
        myObject.Geometry.Freeze();
        lineViewVisuals.Children.Add( myObject );
      }


      // The picture view gets the same group object, so both views show the same arrows, and
      // SetTransformation then moves that group to location.
      lineViewVisuals.Transform = lineViewTransform.Transform;


      pictureViewVisuals = lineViewVisuals;
      SetTransformation();

      base.RefreshGeometry();
    }

    /// <summary>
    /// Only a Position or Everything change moves the load. Other change types leave its position
    /// as it was.
    /// </summary>
    protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
    {
      base.SetTransformation(type);

      if ( ( type == ETGraphicChangeType.Position ) ||
        ( type == ETGraphicChangeType.Everything ) )
      {
        CurrentTransform.UpdatePosition( location.X, location.Y, location.Z );
      }
    }

    /// <summary>
    /// Empty unless load values are switched on and at least one component is nonzero.
    /// GetLoadingText is computed twice here.
    /// </summary>
    public override List<GraphicText> Text
    {
      get
      {
        List<GraphicText> result = new List<GraphicText>();
        if( ModelFilter.Filter.ShowLoadValues )
        {
          if( GetLoadingText().HasText )
          {
            result.Add( GetLoadingText() );
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Starts from the pier's point. In the two picture-view qualities it rises by the pier's
    /// length, which requires pier.Visual to be a PierVisual or the cast throws; in any other
    /// quality it rises by 1.
    /// </summary>
    private Point3D location
    {
      get
      {
        Point3D result = GeometryUtility.ToMediaPoint3D( mLoad.Element );

        Pier pier = mLoad.Element;

        if( ( DrawingQuality == GraphicObjectLayer.DrawingQualityType.HIGH_PICTURE_VIEW_QUALITY ) ||
          ( DrawingQuality == GraphicObjectLayer.DrawingQualityType.TRANSPARENT_PICTURE_VIEW_QUALITY ) )
        {
          result.Z += ( (PierVisual) pier.Visual).PierLength;
        }
        else
        {
          result.Z += 1;
        }

        return result;
      }
    }

    /// <summary>
    /// Collects one part per nonzero component, in the fixed order Fx, Fy, Fz, Mx, My. Only the
    /// first paragraph line of each part is kept.
    /// </summary>
    private GraphicText GetLoadingText()
    {
      List<GraphicText> stringParts = new List<GraphicText>();

      if( DoubleUtility.NotZero( mLoad.Fx ) )
      {
        stringParts.Add( GetArrowText(
          GetVector( GlobalDOF.DX, mLoad.Fx ),
          location,
          pierLoadArrowPixelLength,
          mLoad.Fx,
          "Sliding@Base X",
          ETUnit.FORCE_UNIT
          ) );
      }

      if( DoubleUtility.NotZero( mLoad.Fy ) )
      {
        stringParts.Add( GetArrowText(
          GetVector( GlobalDOF.DY, mLoad.Fy ),
          location,
          pierLoadArrowPixelLength,
          mLoad.Fy,
          "Sliding@Base Y",
          ETUnit.FORCE_UNIT
          ) );
      }

      if( DoubleUtility.NotZero( mLoad.Fz ) )
      {
        stringParts.Add( GetArrowText(
          GetVector( GlobalDOF.DZ, mLoad.Fz ),
          location,
          pierLoadArrowPixelLength,
          mLoad.Fz,
          "Axial",
          ETUnit.FORCE_UNIT
          ) );
      }

      if( DoubleUtility.NotZero( mLoad.Mx ) )
      {
        stringParts.Add( GetArcText(
          GlobalDOF.RX,
          location,
          pierLoadArrowPixelLength,
          mLoad.Mx,
          "Overturning X",
          ETUnit.MOMENT_UNIT
          ) );
      }

      if( DoubleUtility.NotZero( mLoad.My ) )
      {
        stringParts.Add( GetArcText(
          GlobalDOF.RY,
          location,
          pierLoadArrowPixelLength,
          mLoad.My,
          "Overturning Y",
          ETUnit.MOMENT_UNIT
          ) );
      }

      GraphicText result = new GraphicText();


      if( stringParts.Count > 0 )
      {
        Point3D myLocation = GeometryUtility.ToMediaPoint3D( mLoad.Element );

        // Line spacing is the 2.0 preference pixel size times the global pixel size.
        result.LineSpacing = Preferences.PixelSize * BaseGraphics.PixelSize;

        result.Paragraph = new string[stringParts.Count];

        for( int i = 0; i < stringParts.Count; i++ )
        {
          result.Paragraph[i] = stringParts[i].Paragraph[0];
        }

        result.Location3D = location;
        // Lifts the label above the arrow tip by the arrow length in world units plus two line
        // spacings per line. For example, 40 px at a pixel size of 0.5 gives a spacing of 1.0, so
        // 3 lines add 20 + 6 = 26.
        result.Location3D.Z += pierLoadArrowPixelLength * BaseGraphics.PixelSize + ( result.LineSpacing * stringParts.Count * 2 );

      }
      return result;
    }
		
    /// <summary>
    /// A header naming the load's parent service case, then each value on its own indented line.
    /// Returns null when the text has no lines.
    /// </summary>
    public override string FlyOverText
    {
      get
      {
        GraphicText myText = GetLoadingText();

        string myString = null;

        if (myText.Paragraph.Count() > 0)
        {
          myString = "Service Case: " + mLoad.Parent.Name;

          foreach (string text in myText.Paragraph)
          {
            myString += "\n " + text;
          }


        }

        return myString;
      }
    }






  }
  #endregion
}
