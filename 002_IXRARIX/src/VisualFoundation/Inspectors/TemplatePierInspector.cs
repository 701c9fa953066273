  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Management.ViewModels.Model;

  namespace IXRARIX.VisualFoundation.Inspectors;
  /// <summary>
  /// Inspector for one template pier; edits are applied from its pending template.
  /// </summary>
  public class TemplatePierInspector : SingleInspector
  {
    private UITemplatePier mUIPier;

    public TemplatePierInspector(UITemplatePier uiPier) : base(uiPier)
    {
      mUIPier = uiPier;
    }

    public override void OnObjectsModified()
    {
      // mObject is a IUIMember that cannot come through this way directly as mObject is also directly attached to the view object which is not desire as it requires us to clone/and push it to notify the view
      if (mUIPier.Template is not null)
      {
        mUIPier.Update(mUIPier.Template);
      }

      base.OnObjectsModified();
    }
  }
