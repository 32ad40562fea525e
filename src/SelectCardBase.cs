/// <summary>
/// Places this object under a UICardControll's transform and shows it, or hides it when given null,
/// and keeps the card for uiCardControll.
/// </summary>
public class SelectCardBase : UIControllBase
{
    private UICardControll _cardCtrl;
    public UICardControll uiCardControll { get { return _cardCtrl; } }

    public void SetView(bool flag)
    {
        NGUITools.SetActive(this.gameObject, flag);
    }

    public void SetCardControll(UICardControll cardCtrl)
    {
        _cardCtrl = cardCtrl;
        if (_cardCtrl != null) {
            UIControllBase.SetParent(this.gameObject, _cardCtrl.transform);
            SetView(true);
        } else {
            SetView(false);
        }
    }
}
