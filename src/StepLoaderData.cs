/*
 * Holds the wave count, current wave and per-wave element lists for the step loader.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class StepLoaderData {
	public enum WaveType
	{
		Normal,
		Boss,
		Nothing,
		Other,
	}

	[SerializeField] private int _current;
	public int current { get {
		return _current;
	} set {
		// Clamps into 0..max: with max 3, a value of 5 becomes 3 and -1 becomes 0. Because of
		// this, max must be set before current.
		_current = (value < 0) ? 0 : ((value > max) ? max : value);
	} }
	public int max;

	public int object_count_total;
	public int entry_number;
	public WaveType waveType;

	[SerializeField] public List<UriElements> elements = new List<UriElements>();

	public int object_count(int waveNum)
	{
		return elements.ElementAt(waveNum - 1).Count();
	}

	public int GetBossCount(int waveNum)
	{
		return 1;
	}

	public int GetCurrentBossCount()
	{
		return GetBossCount(current);
	}
}
