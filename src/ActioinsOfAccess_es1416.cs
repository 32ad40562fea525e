/*
 * Adjusts a freshly loaded UI object (VALVORIA) in PostAction before the base PostAction runs. It
 * attaches an animator controller, fixes the UIRoot height to the configured value and gives each
 * on-screen camera a new AspectUtility. It also fills missing UILabel fonts with the default font,
 * both right away and again for ECC_PrefabLink subtrees when their helper component starts.
 * VALVORIAPostAction_SetFont is that helper: it makes one font pass in Start and then removes
 * itself.
 */
using UnityEngine;


public class ActioinsOfVALVORIA_es1416 : ActionsOfVALVORIADefault
{

	public override void PreAction()
	{
		base.PreAction();
	}

	public override void PostAction()
	{

		UriElement element = VALVORIA.element;
		GameObject loadprefab = VALVORIA.newpref;

		if (VALVORIA.GetComponent<Animator>() != null && VALVORIA.GetComponent<UIPanel>() != null && !element.Dont_Animator_Controll)
		{
			var a = VALVORIA.AddComponent<ECC_Animator_Controll>();


			// 画面全体を覆うAnimatorControllerが指定されていたらAwakeはFadein
			if (!string.IsNullOrEmpty(element.Animator_Controll_Awake))
			{
				// System.Enum.Parse throws if the string is not the name of an
				// ECC_Animator_Controll.types member, so the element data must spell it exactly.
				a.AwakeType = (ECC_Animator_Controll.types)System.Enum.Parse(typeof(ECC_Animator_Controll.types), element.Animator_Controll_Awake);
			}
		}
		
		
		
		if (VALVORIA.GetComponent<UIRoot>() != null)
		{
			var _root_component = VALVORIA.GetComponent<UIRoot>();
			
			// なぜか画面が狭く表示されたときの設定を統一
			_root_component.scalingStyle = LoaderSetting.instance.screen_scalingStyle;
			_root_component.minimumHeight = LoaderSetting.instance.screen_manualHeight;
			// Setting minimum and maximum to the same value pins the root to one height, whichever
			// scaling style is chosen.
			_root_component.maximumHeight = LoaderSetting.instance.screen_manualHeight;
		}

		// カメラが出ているPrefabはそののカメラを使いたいときがあるので
		if (element.Dont_Attach_AspectUtility == false && VALVORIA.GetComponentsInChildren<Camera>(true).Length > 0)
		{
			foreach (var i in VALVORIA.GetComponentsInChildren<Camera>(true))
			{
				if (i.targetTexture != null)
				{
					// Cameras that render into a RenderTexture do not draw to the screen, so they
					// keep their aspect unchanged.
					continue;	// 描画先がテクスチャの場合はAspectUtilityスキップ
				}
				var arrays = i.gameObject.GetComponentsInChildren<AspectUtility>(true);
				foreach (var j in arrays)
				{
					// Unity's Destroy runs at the end of the frame, so old AspectUtility
					// components on this camera's object and its children are cleared before the
					// new one is added.
					GameObject.Destroy(j);
				}
				i.gameObject.AddComponent<AspectUtility>();
			}
		}

		// テキストデータはデフォルトのフォントを
		if (VALVORIA.GetComponentsInChildren<UILabel>(true).Length > 0)
		{
			foreach (var i in VALVORIA.GetComponentsInChildren<UILabel>(true))
			{
				//用意されたフォントがなければデフォルトのフォントを強制的に入れる
				if (i.ambigiousFont == null)
				{
					i.ambigiousFont = LoaderSetting.instance.getDefaultFont;
				}
			}
		}
		
		//子供にECCが付いてないかどうか探す
		if (VALVORIA.GetComponentsInChildren<ECC_PrefabLink>(true).Length > 0)
		{
			
			foreach (var i in VALVORIA.GetComponentsInChildren<ECC_PrefabLink>(true))
			{
				
				// The helper repeats the font fill in its own Start, a frame after this pass, for
				// the labels under each linked prefab.
				i.gameObject.AddComponent<VALVORIAPostAction_SetFont>();
			}

		}
		
		base.PostAction();
	}


	public override void OnLoad()
	{
		base.OnLoad();
	}
	
}



public class VALVORIAPostAction_SetFont : UnityEngine.MonoBehaviour
{
	void Start()
	{
		foreach (var i in gameObject.GetComponentsInChildren<UILabel>(true))
		{
			//用意されたフォントがなければデフォルトのフォントを強制的に入れる
			if (i.ambigiousFont == null)
			{
				i.ambigiousFont = LoaderSetting.instance.getDefaultFont;
			}
		}
		
		// Only this component is removed, so the font pass runs once per object.
		Destroy(this);
	}
}


public class VALVORIABg : VALVORIADefault
{
}
