/*
 * Wraps a Vertex for editing without changing it. A name edit stores a clone with the new name,
 * and Template otherwise falls back to the UILocation's template when that is a Vertex.
 * ClearTemplates drops both pending edits.
 */
using IXRARIX.Core.Utility.Reflection;
using IXRARIX.Data;
using IXRARIX.VisualFoundation.Data.Structure;
using IXRARIX.VisualFoundation.Management.ViewModels;
using System.Windows.Media.Media3D;
using System.ComponentModel;
using IXRARIX.VisualFoundation.Data;

namespace IXRARIX.VisualFoundation.Management.ViewModels
{
[DisplayName("Vertex")]
public class UIVertex : IXRARIX.Data.UIObject
{
    private Vertex mWrappedVertex;           //The VF vertex data object
    private Vertex mTemplate;                //A vertex data object that tracks changes while setting properties
    private UILocation mLocation;

    public UIVertex(Vertex v)
    {
        mWrappedVertex = v;
        mTemplate = null;
        mLocation = new UILocation(v, "Vertex");
    }

    [Category("General")]
    public string Name
    {
        get { return mWrappedVertex.Name; }
        set
        {
            // Setting the current name clears a pending rename, while a different name clones the
            // wrapped vertex.
            mTemplate = null;
            if (value != Name)
            {
                mTemplate = mWrappedVertex.Clone();
                mTemplate.Name = value;
            }
        }
    }

    public UILocation Location { get { return mLocation; } }

    [Browsable(false)]
    public Vertex WrappedVertex => mWrappedVertex;

    [Browsable(false)]
    public Vertex Template
    {
        get
        {
            if (mTemplate == null && mLocation.Template != null)
            {
                // A pending rename takes precedence over a location edit. The cast yields null if
                // the location template is not a Vertex, and a found template is cached.
                mTemplate = mLocation.Template as Vertex;
            }
            return mTemplate;
        }
    }

    public void ClearTemplates()
    {
        mTemplate = null;
        mLocation.Template = null;
    }

}
}
