/*
 * Shows battle navigation messages in at most DISP_MAX rows with a waiting queue. AddMessage looks
 * up the setting by index, picks a colored template, drops duplicates of a display group and
 * clones the template into the grid. The clone is shown at once or queued. Update moves the
 * highest-priority queued message into a free row, one per frame. Each shown NaviMessage runs its
 * own coroutine, asks GetDispListNum for its row, and leaves through ClearDispList when it
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleNavigationController : SystemBase<BattleNavigationController> {
	private UIPanel   mPanel;
	
	[SerializeField]
	private List<GameObject> mNaviMessageDispList = new List<GameObject>();
	[SerializeField]
	private List<GameObject> mNaviMessageReserveList = new List<GameObject>();
	private GameObject mGridObj;
	
	/// <summary>
	/// Three rows, 32 units apart, matching NaviMessage's row positions 0, -32 and -64.
	/// </summary>
	public readonly int DISP_MAX = 3;		//表示最大数
	
	/// <summary>
	/// Id given to each message as it is shown; it only grows, and GetDispListNum uses it to find a
	/// message's row.
	/// </summary>
	private int mDispMessageIndex = 0;
	
    public enum TextColor  {
        RED = 0 ,
        YELLOW ,
        BLUE ,
        GREEN
    }
	
	public int GetNaviMessageReserveCount(){
		return mNaviMessageReserveList.Count;
	}
	
	// Use this for initialization
	void Awake () {
		mPanel = gameObject.GetComponent<UIPanel>();
		mGridObj = transform.Find("grid").gameObject;
	}

	void Update()
	{
		//予約リストに残っている場合
		if(mNaviMessageReserveList.Count > 0)
		{
			//表示出来る場合
			if(mNaviMessageDispList.Count < DISP_MAX)
			{
                // 優先度の一番高いものを探す
                int highPriorityIndex = 0;
                int highPriority      = 0;
                for(int i = 0; i < mNaviMessageReserveList.Count; i++) {
                    NaviMessage mess = mNaviMessageReserveList[i].GetComponent<NaviMessage>();
                    if (mess.mPriority > highPriority)
                    {
                        highPriorityIndex = i;
                        highPriority = mess.mPriority;
                    }
                }

                // 表示名
                GameObject messObj = mNaviMessageReserveList[highPriorityIndex];

                // 表示
                DispMessage(messObj);

                // 表示したものはリストから除外
                mNaviMessageReserveList.RemoveAt(highPriorityIndex);
            }
        }
	}
	
	public void AddMessage(string Index, GameObject ReqCharObj = null)
	{
		BattleNavigationSetting Setting = LoadJsons_BattleNavigationSetting.Get(Index);
		
		if(Setting == null){
			return;
		}
		
		//あらかじめ表示の判定を行う
		string prefabPath = string.Empty;
		// Enum.Parse matches the setting's text_color against the TextColor member names and
		// throws ArgumentException when none matches.
		switch((TextColor)System.Enum.Parse(typeof(TextColor), Setting.text_color)) {
		case TextColor.RED:
			prefabPath = "grid/message_red";
			break;
		case TextColor.YELLOW:
			prefabPath = "grid/message_yellow";
			break;
		case TextColor.BLUE:
			prefabPath = "grid/message_blue";
			break;
		case TextColor.GREEN:
			prefabPath = "grid/message_green";
			break;
		}
		if(string.IsNullOrEmpty(prefabPath)){ return; }
		
		
		//　重複表示の判定
		//　表示中のリストと予約表をチェック
		if(Setting.not_same_disp > 0){
			foreach(GameObject DispObj in mNaviMessageDispList){
				if(Setting.not_same_disp == DispObj.GetComponent<NaviMessage>().mNotSameDisp){
					 return;	
				}
			}
			
			foreach(GameObject ReserveObj in mNaviMessageReserveList){
				if(Setting.not_same_disp == ReserveObj.GetComponent<NaviMessage>().mNotSameDisp){
					 return;	
				}
			}
		}
		
		//キャラ名設定
		string prefixName = GetReqCharName(ReqCharObj);
		
		//プレハブを配置
		string DispText = string.Format(prefixName + Setting.main_text);
		// The colored template is a child of this object; the clone goes into the grid and gets a
		// fresh NaviMessage.
		GameObject NaviPrefab = transform.Find(prefabPath).gameObject;
		GameObject NaviObj = FactoryPrefab.Create( NaviPrefab , mGridObj );

		var NaviMessageComp = NaviObj.AddComponent<NaviMessage>();
        NaviMessageComp.Init(DispText, Setting.priority, Setting.not_same_disp);
		
		//表示リストが上限あふれをしている場合はリストに登録して終了
		if(mNaviMessageDispList.Count >= DISP_MAX){
			mNaviMessageReserveList.Add(NaviObj);
			return;
		}
		
		// While anything is queued, new messages also queue even with a free row, so Update's
		// priority pick decides the order.
		if(mNaviMessageReserveList.Count > 0){
			mNaviMessageReserveList.Add(NaviObj);
			return;
		}
		
		DispMessage(NaviObj);
	}
	
	/// <summary>
	/// Each row below the first is 32 units lower; with two messages shown, the new one goes to y =
	/// -64.
	/// </summary>
	void DispMessage( GameObject NaviObj ){
		NaviObj.SetActive(true);
		
		//表示中のリストに数がある場合は位置をだらす
		if(mNaviMessageDispList.Count > 0){
			Vector3 pos = Vector3.zero;
			pos.y = -32 * mNaviMessageDispList.Count;
			NaviObj.transform.localPosition = pos;
		}
		
		
		var Anim = NaviObj.GetComponent<NaviMessage>();
		
		// The id is assigned before the message joins the shown list, then advanced for the next
		// one.
		Anim.mDispIndex = mDispMessageIndex;
		Anim.StartCoroutine(Anim.UpdateCoroutine());
		
		mNaviMessageDispList.Add(NaviObj);
		mDispMessageIndex++;
	}
	
	/// <summary>
	/// Players are prefixed with their abbreviation; bosses and keyman enemies get fixed labels;
	/// other objects and null get no prefix.
	/// </summary>
	string GetReqCharName(GameObject ReqChar){
	
		if(ReqChar == null){
			return string.Empty;
		}
		
		string PrefixName = string.Empty;
		
		if(ObjectPlayer.IsMatchType(ReqChar)){
			CharacterCore CharCore = ObjectCharacterTemp.GetTemp<CharacterCore>(ReqChar);
			 PrefixName = CharCore.character_setting.abbreviation;
		}
		else if(ObjectEnemy.IsMatchType(ReqChar)){
			CharacterCore CharCore = ObjectCharacterTemp.GetTemp<CharacterCore>(ReqChar);
			
			if(CharCore.IsBoss){
				PrefixName = "ボス";
			}else if(CharCore.IsKeyman){
				PrefixName = "中ボス";
			}
		}
		return PrefixName;
	}
	
	/// <summary>
	/// Called by a NaviMessage as it finishes.
	/// </summary>
	public void ClearDispList(GameObject Navi)
	{
		for(int i=0; i<mNaviMessageDispList.Count; i++)
		{
			if(Navi == mNaviMessageDispList[i])
			{
				mNaviMessageDispList.RemoveAt(i);
			}
		}
	}
	
	/// <summary>
	/// Stops the coroutines of every shown and queued message, destroys them and empties both
	/// lists.
	/// </summary>
	public void ClearAllList(){
		for(int i=0; i<mNaviMessageDispList.Count; i++)
		{
			mNaviMessageDispList[i].GetComponent<NaviMessage>().StopAllCoroutines();
			GameObject.Destroy(mNaviMessageDispList[i]);
		}
		mNaviMessageDispList.Clear();
		
		for(int i=0; i<mNaviMessageReserveList.Count; i++)
		{
			mNaviMessageReserveList[i].GetComponent<NaviMessage>().StopAllCoroutines();
			GameObject.Destroy(mNaviMessageReserveList[i]);
		}
		mNaviMessageReserveList.Clear();
	}
	
	//表示中のリストに指定したIndexのナビメッセージが何番目で表示しているかを返す
	//0 = 表示していない
	//1 = 1行目
	//2 = 2行目
	//3 = 3行目
	public int GetDispListNum(int Index)
	{
		// The row is the message's position in the shown list plus one, so removing an earlier
		// message moves later ones up. An unknown id logs a message and returns 0.
		if(mNaviMessageDispList.Count <= 0)
		{
			return 0;
		}
		
		for(int i=0; i<mNaviMessageDispList.Count; i++)
		{
			NaviMessage NaviMessage = mNaviMessageDispList[i].GetComponent<NaviMessage>();
			
			if(Index == NaviMessage.mDispIndex)
			{
				return i+1;
			}
		}

		Debug.Log("Error : GetDispListNum");
		
		return 0;
	}
	
	/// <summary>
	/// Hides by panel alpha only, so the message coroutines keep running while hidden.
	/// </summary>
	public void SetActive(bool isActive)
	{
		if(mPanel == null){
			return;
		}
		
		if(isActive){
			mPanel.alpha = 1.0f;
		}else{
			mPanel.alpha = 0.0f;
		}
	}
}
