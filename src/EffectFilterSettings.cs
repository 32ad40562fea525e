/*
 * Looks up effect filtering rules by effect priority. Get returns the first filter entry for a
 * priority, read from the DevelopPlayerSettings instance, and isFilter checks a spawned effect's
 * GameObject tag against that entry's tag names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class EffectFilterSettings
{
	[SerializeField]
	private string caption;

	[System.Serializable]
	public class EffectFilter
	{
		[SerializeField]
		private string caption;

		public enum tag
		{
			Effect_Priority_Low,
			Effect_Priority_Middle,
			Effect_Priority_High,
		}

		public ParticleController.Priority priority;
		public List<tag> filtertag = new List<tag>();
	}
	public List<EffectFilter> effectFilters = new List<EffectFilter>();

	public static bool isFilter(ParticleController.Priority p, GameObject fx)
	{
		if (!fx)
		{
			return false;
		}
		var filter = Get(p);
		// True only when an entry exists and one of its tag names equals the object's tag: with
		// filtertag [Effect_Priority_Low], an effect tagged "Effect_Priority_Low" is filtered.
		return filter != null && filter.filtertag.Any(c => c.ToString() == fx.tag);
	}

	public static EffectFilter Get(ParticleController.Priority p)
	{
		if (!DevelopPlayerSettings.instance)
		{
			return null;
		}
		var filter = DevelopPlayerSettings.instance.effectFilterSettings.effectFilters.Where(c => c.priority == p).ToArray();
		if (DevelopPlayerSettings.instance && filter.Length > 0)
		{
			return filter[0];
		}
		else
		{
			return null;
		}
	}
}
