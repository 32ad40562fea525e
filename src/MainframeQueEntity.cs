/*
 * Holds a main-frame task that calls QueboxCollection.Invoke once per step, an abstract base for
 * language tables, and a pair of a time and a queue entity.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MUTaskCheckQue : IMainframeUpdateTask
{
    public IEnumerator play(object[] args = null)

    {
        // Never ends on its own; it stops only when its runner stops iterating it.
        while (true)
        {
            QueboxCollection.Invoke();
            yield return true;
        }
    }
}
public abstract class ILanguage
{
	public string category;
	public string filename;
	public abstract string get(string index);
	public abstract bool isLoaded();
	public abstract void Destroy();
}

public class QueEntityStocker
{
	public float time { get; set; }
	public IQueEntity que { get; set; }
}
