  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Management.ViewModels.Model;

  namespace IXRARIX.VisualFoundation.Inspectors;
  /// <summary>
  /// Inspector for one template grade beam; edits are applied from its pending template.
  /// </summary>
  public class TemplateGradeBeamInspector : SingleInspector
  {
    private UITemplateGradeBeam mUIMember;

    public TemplateGradeBeamInspector(UITemplateGradeBeam uiMember) : base(uiMember)
    {
      mUIMember = uiMember;
    }


    public override void OnObjectsModified()
    {
      // mObject is a IUIMember that cannot come through this way directly as mObject is also directly attached to the view object which is not desire as it requires us to clone/and push it to notify the view
      if (mUIMember.Template is not null)
      {
        mUIMember.Update(mUIMember.Template);
      }

      base.OnObjectsModified();
    }
  }
