  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Management.ViewModels.Model;

  namespace IXRARIX.VisualFoundation.Inspectors;
  /// <summary>
  /// Inspector for one template wall; edits are applied from its pending template.
  /// </summary>
  public class TemplateWallInspector : SingleInspector
  {
    private UITemplateWall mUIWall;

    public TemplateWallInspector(UITemplateWall uiMember) : base(uiMember)
    {
      mUIWall = uiMember;
    }

    public override void OnObjectsModified()
    {
      // mObject is a IUIMember that cannot come through this way directly as mObject is also directly attached to the view object which is not desire as it requires us to clone/and push it to notify the view
      if (mUIWall.Template is not null)
      {
        mUIWall.Update(mUIWall.Template);
      }

      base.OnObjectsModified();
    }
  }
