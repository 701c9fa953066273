/*
 * Draws each vertex as a small sphere at its X and Y position, with Z fixed at 0. The sphere mesh,
 * color and radius are static and shared by all instances. They are built on first use, when
 * mSphere is null, and rebuilt on every PreferencesChangedEvent. The constructor creates the
 * single sphere model, and the line view and picture view share one visual group and one
 * transform. SetTransformation moves that group, and RefreshGeometry adds nothing beyond the base
 * behavior.
 */
using System;
using System.Windows.Media;

using IXRARIX.VisualFoundation.Data;
using IXRARIX.VisualFoundation.Data.Structure;

using IXRARIX.Core.Units;
using IXRARIX.UI.Graphics;
using System.Windows.Media.Media3D;
using static IXRARIX.UI.Graphics.BaseVisual3D;
using IXRARIX.UI.Utilities;
using IXRARIX.VisualFoundation.Management;
using System.Collections.Generic;

namespace IXRARIX.VisualFoundation.Graphics
{


#region Visual 3D
	public class VertexVisual : VFBaseVisual3D
	{
		
		public static int vertexLength;
		public static Color vertexColor;

		private Vertex mVertex;

    public static BaseVisual3D.PreferenceData vertexPreferences;
    /// <summary>
    /// Null means not yet built; both InitializeClass and Preferences test it.
    /// </summary>
    private static Geometry3D mSphere;

    private static void OnPreferencesChange( object sender, EventArgs args )
    {
      UpdateStaticObjects();
    }

    /// <summary>
    /// Creates placeholder preferences from fields that UpdateStaticObjects has not filled yet,
    /// then subscribes once per type to preference changes.
    /// </summary>
    static VertexVisual()
    {
      vertexPreferences = new BaseVisual3D.PreferenceData( vertexLength,
        new SolidColorBrush( vertexColor ),
        new SolidColorBrush( vertexColor ) );
      mSphere = null;

      BaseGraphics.PreferencesChangedEvent += new EventHandler( OnPreferencesChange );
    }


    public static void UpdateStaticObjects()
    {
      vertexLength = GraphicSizes.VertexRadius;
      vertexColor = ColorUtility.ToMediaColor( ProgramColors.VertexColorPreference.ColorValue );
      vertexPreferences = new BaseVisual3D.PreferenceData( vertexLength, 
        new SolidColorBrush( vertexColor ),
        new SolidColorBrush( vertexColor ) );


      // The sphere radius comes from vertexPreferences.PixelSize, that is VertexRadius, so the
      // preferences must be rebuilt before the mesh.
      Ab3d.Meshes.SphereMesh3D sp = new Ab3d.Meshes.SphereMesh3D( new System.Windows.Media.Media3D.Point3D( 0, 0, 0 ), vertexPreferences.PixelSize, 3 );

      mSphere = sp.Geometry;

      // Frozen because every vertex model shares this one mesh.
      mSphere.Freeze();
    }
		
    public VertexVisual( Vertex v, GraphicObjectLayer myLayer )
      : base( v, VisualObjectType.MODEL_OBJECT, myLayer )
		{
			mVertex = v;
			
			lineViewTransform = new VisualTransform( 
				VisualTransform.ETTransformType.PIXEL_ALL_TRANFORM | 
        VisualTransform.ETTransformType.LINE_TRANSFORM | 
				VisualTransform.ETTransformType.SELECTION_ALL_EXPANDER |
        VisualTransform.ETTransformType.OFFSET_TRANSFORM
				);
			
			pictureViewTransform = lineViewTransform;

			pictureViewLines = new GeometryModel3D();
      pictureViewLines.Geometry = mSphere;
      pictureViewLines.Material = Material;

			pictureViewVisuals.Children.Add( pictureViewLines );
			// Both views share this group and transform, so updating either one changes both.
			lineViewVisuals = pictureViewVisuals;
			pictureViewVisuals.Transform = lineViewTransform.Transform;
		}

		protected override void InitializeClass()
		{
      if( mSphere == null)
      {
        UpdateStaticObjects();
      }
		}
		
    public Vertex Vertex
    {
      get
      {
        return mVertex;
      }
    }

    protected override BaseVisual3D.PreferenceData Preferences
    {
      get
      {
        if( mSphere == null )
        {
          UpdateStaticObjects();
        }
        return vertexPreferences;
      }
    }

    protected override void RefreshGeometry()
    {
      base.RefreshGeometry();
		}
		
    protected override void SetTransformation(ETGraphicChangeType type = ETGraphicChangeType.Everything)
		{
			base.SetTransformation(type);

      if ( ( type == ETGraphicChangeType.Position ) ||
        ( type == ETGraphicChangeType.Everything ) )
      {
        // Vertices have no Z coordinate, so the sphere always sits on the Z = 0 plane.
        CurrentTransform.UpdatePosition( mVertex.X, mVertex.Y, 0 );
      }

		}

    public override List<GraphicText> Text
    {
      get
      {
        List<GraphicText> result = new List<GraphicText>();
        // The name is shown only when both vertices and vertex names are switched on.
        if (ModelFilter.Filter.ShowAreaVertices && ModelFilter.Filter.ShowAreaVertexNames)
        {
          GraphicText text1 = new GraphicText();
          text1.Paragraph = new string[1];
          text1.Paragraph[0] = mVertex.Name;
          text1.Location3D = GeometryUtility.ToMediaPoint3D( mVertex );
          result.Add( text1 );

        }
        return result;
      }
    }

    /// <summary>
    /// Both coordinates use the large length unit; only the X value carries the unit label.
    /// </summary>
    public override string FlyOverText
    {
      get
      {
        return "Vertex: " + dataObject.Name + "\n" +
          " X: " + Unit.show( ETUnit.LENGTH_LARGE_UNIT, Vertex.X, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.SHOW_UNIT ) + "\n" +
          " Y: " + Unit.show( ETUnit.LENGTH_LARGE_UNIT, Vertex.Y, ETUnitFormat.NICE_UNIT, -1, ETShowUnit.NO_UNIT );
      }
    }
	}

#endregion
}
