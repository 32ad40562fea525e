using UnityEngine;

/// <summary>
/// Root of the battle icon plates; it keeps the enemy HP gauge template that enemies copy.
/// </summary>
public class ParameterQuestIconInstance : MonoBehaviour
{
	static ParameterQuestIconInstance instance;

	public GameObject HealthGaugeEnm;

	public static ParameterQuestIconInstance getInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void Attach_HealthGaugeEnm(VALVORIASendMessageTelegram args)
	{
		HealthGaugeEnm = args.gameObject;
		HealthGaugeEnm.SetActive(false);
	}
}
