/*
 * Shows a player's automatic-state label for one second per state change. Each checker registers
 * under its GameObject name in a static map on Awake and leaves it when destroyed. setState finds
 * the checker by the telegram's name and restarts its display coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAutoStateChecker : MonoBehaviour
{
	private PlayerAutoStateGauge gauge;

	private NonControlStateTelegram telegram;

	private static Dictionary<string, PlayerAutoStateChecker> instance = new Dictionary<string, PlayerAutoStateChecker>();

	private void OnDestroy()
	{
		// Destroying a checker removes only its own entry from the map.
		instance.Remove(base.name);
	}

	private void Awake()
	{
		this.gauge = new PlayerAutoStateGauge();
		this.gauge.labelObject = this.gameObject;
		// Dictionary.Add throws if a checker with the same name is already registered.
		PlayerAutoStateChecker.instance.Add(base.name, this);
	}

	public static void setState(NonControlStateTelegram p)
	{
		if (p.state != NonControlStateTelegram.State.None)
		{
			string name = p.name;

			// The lookup throws if no checker has this name. Stopping running coroutines first
			// makes a new state restart the one-second window, so the previous state's reset can't
			// cut it short.
			PlayerAutoStateChecker.instance[name].telegram = p;
			PlayerAutoStateChecker.instance[name].StopAllCoroutines();
			PlayerAutoStateChecker.instance[name].StartCoroutine(PlayerAutoStateChecker.instance[name].changestate());
		}
	}

	private IEnumerator changestate()
	{
		this.gauge.telegram = this.telegram;
		this.gauge.Value = 0f;
		yield return new WaitForSeconds(1f);
		// After one second, a fresh telegram replaces the shown one; Value is zeroed at both
		// steps.
		this.gauge.telegram = new NonControlStateTelegram();
		this.gauge.Value = 0f;
		yield break;
	}
}
