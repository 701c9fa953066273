  using IXRARIX.UI.Inspector;
  using IXRARIX.VisualFoundation.Management.ViewModels.Model;

  namespace IXRARIX.VisualFoundation.Inspectors;
  /// <summary>
  /// Inspector for one template pile; edits are applied from its pending template.
  /// </summary>
  public class TemplatePileInspector : SingleInspector
  {
    private UITemplatePile mUIPile;

    public TemplatePileInspector(UITemplatePile uiPlate) : base(uiPlate)
    {
      mUIPile = uiPlate;
    }

    public override void OnObjectsModified()
    {
      // mObject is a IUIMember that cannot come through this way directly as mObject is also directly attached to the view object which is not desire as it requires us to clone/and push it to notify the view
      if (mUIPile.Template is not null)
      {
        mUIPile.Update(mUIPile.Template);
      }

      base.OnObjectsModified();
    }
  }
