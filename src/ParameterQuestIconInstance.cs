using UnityEngine;

/// <summary>
/// Root of the battle icon plates; it keeps the HP gauge templates that enemies and players copy.
/// </summary>
public class ParameterQuestIconInstance : MonoBehaviour
{
	static ParameterQuestIconInstance instance;

	public GameObject HealthGaugeEnm;
	public GameObject HealthGaugePly;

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

	void Attach_HealthGaugePly(VALVORIASendMessageTelegram args)
	{
		HealthGaugePly = args.gameObject;
		HealthGaugePly.SetActive(false);
	}
}
