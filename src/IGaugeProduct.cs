/*
 * IParam views that differ in when and how they draw. HitpointGauge fills its sliders and numeric
 * label only while its owner is active, and HitpointRearGauge only while its owner is inactive,
 * with ViewFirst drawing regardless. HitpointGaugeOnName labels the gauge with the character's
 * name, and HitpointGaugeSpritefillAmount draws on a filled sprite instead.
 */
using UnityEngine;

//武器のHPとかに使う奴
public class HitpointGauge : IParam
{
	public HitpointGauge()
	{
	}

	public override void ViewLabel()
	{
		if (ownerObject != null && ownerObject.activeSelf && viewlabel != null)
		{
			viewlabel.text = string.Format("{0}", Value);
		}
	}

	/// <summary>
	/// Slider values are ratios guarded against a zero maximum; 30 of 120 gives 0.25.
	/// </summary>
	public override void View()
	{
		if (ownerObject != null && ownerObject.activeSelf) //ゲージのオブジェクトの対象がある時。アクティブの時
		{
			if (mainslider != null)
			{
				mainslider.value = viewMaxValue() > 0 ? viewValue() / viewMaxValue() : 0;
			}
			if (subslider != null)
			{
				subslider.value = viewMaxValue() > 0 ? viewTmpValue() / viewMaxValue() : 0;
			}
			ViewLabel();
		}
	}
}

public class HitpointRearGauge : IParam
{
	public HitpointRearGauge()
	{
	}

	public override void ViewLabel()
	{
		if (ownerObject != null && !ownerObject.activeSelf && viewlabel != null)
		{
			viewlabel.text = string.Format("{0}", Value);
		}
	}
	/// <summary>
	/// The reverse of HitpointGauge: draws only while the owner is inactive.
	/// </summary>
	public override void View()
	{
		if (ownerObject != null && !ownerObject.activeSelf)
		{
			if (mainslider != null)
			{
				mainslider.value = viewMaxValue() > 0 ? viewValue() / viewMaxValue() : 0;
			}
			if (subslider != null)
			{
				subslider.value = viewMaxValue() > 0 ? viewTmpValue() / viewMaxValue() : 0;
			}
			ViewLabel();
		}
	}

	/// <summary>
	/// Draws without checking the owner, so it works for an inactive or missing owner.
	/// </summary>
	public override void ViewFirst()
	{
		
		if (mainslider != null)
		{
			mainslider.value = viewMaxValue() > 0 ? viewValue() / viewMaxValue() : 0;
		}
		if (subslider != null)
		{
			subslider.value = viewMaxValue() > 0 ? viewTmpValue() / viewMaxValue() : 0;
		}
		ViewLabel();
	}

}

public class HitpointGaugeOnName : IParam
{
	/// <summary>
	/// Set once the name has been written so the label text is only built once.
	/// </summary>
	private bool on_name = false;
	
	public HitpointGaugeOnName()
	{
	}

	public override void ViewLabel()
	{
		if (viewlabel != null && on_name == false)
		{
			var temp = ObjectCharacterTemp.GetTemp<CharacterCore>(ownerObject);
			if (temp.IsBoss || temp.IsKeyman || ObjectPlayer.IsMatchType(ownerObject))
			{
				string str = temp.character_setting.name;
				// Splits at the first space into two lines, so "A B C" becomes "A" and "B C"; a
				// leading space (index 0) keeps the whole name on one line.
				int n = str.IndexOf(' ');
				if (n > 0)
				{
					viewlabel.text = string.Format("{0}\n{1}", str.Substring(0, n), str.Substring(n + 1));
				}
				else
				{
					viewlabel.text = string.Format("{0}", str);
				}
			}
			on_name = true;
		}
		// For players, the label's visibility follows the display-name mode on every call.
		if (ObjectPlayer.IsMatchType(ownerObject))
		{
			var isActive = ObjectPlayer.GetDispNameMode();
			if (!isActive.Equals(viewlabel.enabled))
			{
				viewlabel.enabled = isActive;
			}
		}
	}
}

public class HitpointGaugeSpritefillAmount : IParam
{
	private UISprite _mainslider;
	
	public HitpointGaugeSpritefillAmount()
	{
	}
	
	/// <summary>
	/// Cached after the first hit; the last Filled sprite found wins, and the search repeats until
	/// one is found.
	/// </summary>
	protected UISprite mainslider
	{
		get
		{
			if (viewObject != null && _mainslider == null)
			{
				foreach (var ui in viewObject.GetComponentsInChildren<UISprite>())
				{
					if (ui.type == UISprite.Type.Filled)
					{
						_mainslider = ui;
					}
				}
			}
			return _mainslider;
		}
	}
	
	public override void View()
	{
		if (mainslider != null)
		{
			mainslider.fillAmount = viewMaxValue() > 0 ? viewValue() / viewMaxValue() : 0;
		}
		ViewLabel();
	}
}
