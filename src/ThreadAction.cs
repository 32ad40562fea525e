/*
 * Both StartCoroutineAsync overloads run on one shared component, placed on OnBoot's thread object
 * when there is one. When the ref ThreadResult is null, a new one keyed by T is made. The result
 * is listed in running while busy. finish removes it, logs any captured error, marks it isLoaded
 * and passes item to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// Runs a job off the frame (on a worker thread when LoaderSetting.USE_THREAD_ACTION is set) and
/// hands its result to a callback on the main frame.
/// </summary>
public class ThreadAction : MonoBehaviour
{
	public class ThreadResult
	{
		public object key;
		public Action job;
		public object item;
		public bool checkItem;
		public bool isLoaded;
		public Exception error;

		public ThreadResult(object key)
		{
			this.key = key;
		}
	}

	static ThreadAction _instance;
	public List<ThreadResult> running = new List<ThreadResult>();

	static ThreadAction instance {
		get {
			if (_instance == null) {
				var host = (OnBoot.instance && OnBoot.instance.ApplicationThreadObject) ? OnBoot.instance.ApplicationThreadObject : new GameObject("ThreadAction");
				_instance = host.GetComponent<ThreadAction>() ?? host.AddComponent<ThreadAction>();
			}
			return _instance;
		}
	}

	static bool useThread {
		get { return LoaderSetting.instance != null && LoaderSetting.instance.USE_THREAD_ACTION; }
	}

	public static void Reset()
	{
		// Stops every pending coroutine, so their callbacks never run, and forgets the results. A
		// worker task already started keeps running.
		if (_instance) {
			_instance.StopAllCoroutines();
			_instance.running.Clear();
		}
	}

	public static void StartCoroutineAsync<T>(Action job, Action<T> callback, ref ThreadResult result, int checktype = 1)
	{
		if (result == null) {
			result = new ThreadResult(typeof(T));
		}
		instance.StartCoroutine(instance.runJob(job, callback, result));
	}

	public static void StartCoroutineAsync<T>(IEnumerator task, Action<T> callback, ref ThreadResult result, int checktype = 1)
	{
		if (result == null) {
			result = new ThreadResult(typeof(T));
		}
		instance.StartCoroutine(instance.runTask(task, callback, result));
	}

	IEnumerator runJob<T>(Action job, Action<T> callback, ThreadResult result)
	{
		running.Add(result);
		if (job != null) {
			// Exceptions from the job are kept in result.error instead of escaping, so finish
			// still runs.
			Action safe = () => {
				try { job(); } catch (Exception e) { result.error = e; }
			};
			// With threading off, the job runs inline on the main thread within the same frame.
			if (useThread) {
				var task = Task.Run(safe);
				while (!task.IsCompleted) {
					yield return null;
				}
			} else {
				safe();
			}
		}
		finish(callback, result);
	}

	IEnumerator runTask<T>(IEnumerator task, Action<T> callback, ThreadResult result)
	{
		running.Add(result);
		// Waits until the nested coroutine ends before finishing.
		yield return StartCoroutine(task);
		finish(callback, result);
	}

	void finish<T>(Action<T> callback, ThreadResult result)
	{
		running.Remove(result);
		if (result.error != null) {
			Debug.LogError("ThreadAction error @ {0}\n{1}", result.key, result.error);
		} else if (result.checkItem && result.item == null) {
			Debug.LogWarning("ThreadAction empty item @ {0}", result.key);
		}
		result.isLoaded = true;
		if (callback != null) {
			// An item of another type, or null, reaches the callback as default(T), e.g. 0 for
			// int.
			callback(result.item is T ? (T)result.item : default(T));
		}
	}
}
