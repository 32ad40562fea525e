using UnityEngine;

/// <summary>
/// Attribute panel shown while a character is dragged; its damage-up mark lights when the
/// dragged character aims at an enemy weak to it.
/// </summary>
public class BattleAttributeController : SystemBase<BattleAttributeController>
{
	GameObject damage_up;

	void Awake()
	{
		Transform t = transform.Find("damage_up");
		damage_up = t == null ? null : t.gameObject;
		CallDamageUp(false);
	}

	/// <summary>
	/// Shows or hides the panel's parts; the controller itself stays active so it can be found.
	/// </summary>
	public void SetActive(bool active)
	{
		foreach (Transform t in transform)
		{
			if (t.gameObject != damage_up)
			{
				t.gameObject.SetActive(active);
			}
		}
		if (!active)
		{
			CallDamageUp(false);
		}
	}

	public void CallDamageUp(bool on)
	{
		if (damage_up != null)
		{
			damage_up.SetActive(on);
		}
	}
}
