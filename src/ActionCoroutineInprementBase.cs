using System.Collections;
using UnityEngine;

/// <summary>
/// Component that runs one of its actions (In, Out, Reset, Wait) as a coroutine at a time; a new
/// request stops the running one. T is the concrete class, returned by the setters.
/// </summary>
public abstract class ActionCoroutineInprementBase<T> : MonoBehaviour where T : ActionCoroutineInprementBase<T>
{
	public float stepTime;
	public bool toChange;
	public string currentAction;
	Coroutine running;

	protected abstract IEnumerator ActionOfWait();
	protected abstract IEnumerator ActionOfIn();
	protected abstract IEnumerator ActionOfOut();
	protected abstract IEnumerator ActionOfReset();

	protected virtual void preAction() {}
	protected virtual void postAction() {}

	public T setStepTime(float time)
	{
		stepTime = time;
		return this as T;
	}

	void play(string name, IEnumerator action)
	{
		if (running != null) {
			StopCoroutine(running);
		}
		currentAction = name;
		toChange = false;
		if (gameObject.activeInHierarchy) {
			running = StartCoroutine(action);
		}
	}

	public T toActionOfIn() { play("In", ActionOfIn()); return this as T; }
	public T toActionOfOut() { play("Out", ActionOfOut()); return this as T; }
	public T toActionOfReset() { play("Reset", ActionOfReset()); return this as T; }
	public T toActionOfWait() { play("Wait", ActionOfWait()); return this as T; }
}
