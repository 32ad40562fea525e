/// <summary>
/// Places this object under a UIEquipFrame's transform and shows it, or hides it when given null,
/// and keeps the frame for uiEquipFrame.
/// </summary>
public class SelectEquipBase : UIControllBase
{
    private UIEquipFrame _equipFrame;
    public UIEquipFrame uiEquipFrame { get { return _equipFrame; } }

    public void SetView(bool flag)
    {
        NGUITools.SetActive(this.gameObject, flag);
    }

    public void SetEquipFrame(UIEquipFrame equipFrame)
    {
        _equipFrame = equipFrame;
        if (_equipFrame != null) {
            UIControllBase.SetParent(this.gameObject, _equipFrame.transform);
            SetView(true);
        } else {
            SetView(false);
        }
    }
}
