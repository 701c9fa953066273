  using System.Collections.Generic;
  using System.Linq;
  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Management.ViewModels;
  using IXRARIX.Data;

  namespace IXRARIX.VisualFoundation.Inspectors;
  /// <summary>
  /// Inspector for one template area with location, mesh material, boundary and reinforcement
  /// properties hidden.
  /// </summary>
  public class TemplateAreaInspector : SingleInspector
  {
    private UIArea mUIArea;

    public TemplateAreaInspector(UIArea uiPlate) : base(uiPlate)
    {
      mUIArea = uiPlate;
    }


    protected override List<IXRARIXPropertyInfo> InspectorItems()
    {
      // Filters by both property ID and category, so a property is dropped if either rule matches.
      return base.InspectorItems().Where(i => i.ID != "MeshMaterial" && i.ID != "Location" && i.Category != "Boundary Size & Shape" && i.Category != "Reinforcement Details").ToList();
    }

    public override void OnObjectsModified()
    {
      // mObject is a IUIMember that cannot come through this way directly as mObject is also directly attached to the view object which is not desire as it requires us to clone/and push it to notify the view
      mUIArea.Update();
      base.OnObjectsModified();
    }
  }
