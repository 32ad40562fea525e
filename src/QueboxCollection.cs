using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Named queues of (check, action) pairs: each frame, Invoke runs the head of every queue whose check
/// passes, in order. Que holds actions that run once their time has passed.
/// </summary>
public class QueboxCollection
{
	class QueItem
	{
		public Func<bool> check;
		public Action action;
	}

	public class TimeQue
	{
		public List<QueEntityStocker> list = new List<QueEntityStocker>();

		/// <summary>
		/// delay true: time is seconds from now; false: time is the Time.time to run at.
		/// </summary>
		public void Add(IQueEntity que, float time = 0f, bool delay = true)
		{
			list.Add(new QueEntityStocker() { que = que, time = delay ? Time.time + time : time });
		}

		public void Invoke()
		{
			foreach (var s in list.Where(c => c.time <= Time.time).ToArray()) {
				list.Remove(s);
				run(s.que.Execute);
			}
		}
	}

	Dictionary<string, Queue<QueItem>> boxes = new Dictionary<string, Queue<QueItem>>();
	TimeQue que = new TimeQue();

	public static TimeQue Que {
		get { return Singleton<QueboxCollection>.GetInstance().que; }
	}

	public static void createQueboxAndAddQue(string key, Func<bool> check, Action action)
	{
		var self = Singleton<QueboxCollection>.GetInstance();
		Queue<QueItem> box;
		if (!self.boxes.TryGetValue(key, out box)) {
			box = new Queue<QueItem>();
			self.boxes[key] = box;
		}
		box.Enqueue(new QueItem() { check = check, action = action });
	}

	public static void createQueboxAndAddQue<T>(string key, Func<T> check, Action action)
	{
		createQueboxAndAddQue(key, () => !EqualityComparer<T>.Default.Equals(check(), default(T)), action);
	}

	public static void Invoke()
	{
		var self = Singleton<QueboxCollection>.GetInstance();
		self.que.Invoke();
		foreach (var key in self.boxes.Keys.ToArray()) {
			Queue<QueItem> box;
			while (self.boxes.TryGetValue(key, out box) && box.Count > 0 && passes(box.Peek())) {
				run(box.Dequeue().action);
			}
			if (self.boxes.TryGetValue(key, out box) && box.Count == 0) {
				self.boxes.Remove(key);
			}
		}
	}

	static bool passes(QueItem item)
	{
		try {
			return item.check == null || item.check();
		} catch (Exception e) {
			Debug.LogException(e);
			return false;
		}
	}

	static void run(Action action)
	{
		try {
			if (action != null) {
				action();
			}
		} catch (Exception e) {
			Debug.LogException(e);
		}
	}
}
