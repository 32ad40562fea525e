/*
 * Caches components per GameObject, keyed by the component type's full name, so repeated GetTemp
 * calls avoid searching the hierarchy. The cached objects also act as the character registry:
 * GetTargetObject filters them by tag and the message helpers call each of them. Entries last
 * until RemoveTemp or Reset, and destroyed objects that remain as keys are skipped by the loops.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectCharacterTemp : MonoBehaviour {

	/// <summary>
	/// Outer key is the object; the inner key is the type name passed through
	/// typeof(...).ToString().
	/// </summary>
	static private Dictionary<GameObject,Dictionary<string,Component> > m_temp = new Dictionary<GameObject, Dictionary<string,Component>>();

	static public void Reset()
	{
		m_temp.Clear ();
	}

	static public void RemoveTemp(GameObject obj)
	{
		if(obj != null && m_temp.ContainsKey(obj)) {
			m_temp.Remove(obj);
		}
	}

	static public void RemoveTemp<type>(GameObject obj)
	{
		if(!m_temp.ContainsKey(obj)) {
			return;
		}
		string key = typeof ( type ).ToString();
		if(m_temp[obj].ContainsKey(key)) {
			m_temp[obj].Remove(key);
		}
	}

	/// <summary>
	/// On a miss the object and its children are searched; a null result is not stored, so later
	/// calls search again, and an object enters the cache only when a component is first found.
	/// </summary>
	static public type GetTemp<type>( GameObject obj ) where type : Component
	{
		type component = null;
		if(obj == null) 
			return component;
		string key = typeof ( type ).ToString();
		if( m_temp.ContainsKey( obj ) )
		{
			// 取得済み
			if(  m_temp[ obj ].ContainsKey( key ) )
			{
				component = m_temp[ obj ][ key ] as type;
			}
			// まだ取得してなかったら取得して記録
			else
			{
				component = obj.GetComponentInChildren<type>();
				if( null != component ){
					m_temp[ obj ].Add( key, component );
				}
			}
		}
		// まだ登録していない
		else
		{
			component = obj.GetComponentInChildren<type>();
			if( null != component ){
				Dictionary<string,Component> regist = new Dictionary<string, Component>();
				regist.Add( key, component );
				m_temp.Add(obj,regist);
			}
		}
		return component;
	}

	static public Dictionary<GameObject,Dictionary<string,Component> > GetAllTemp()
	{
		return m_temp;
	}

	static public GameObject[] GetTargetObject()
	{
		return GetTargetObject (null);
	}

	static public GameObject[] GetTargetObject(string tagname)
	{
		List<GameObject> result = new List<GameObject>();
		foreach(GameObject obj in m_temp.Keys) {
			if(obj == null) continue;
			// A null or empty tag returns every live cached object.
			if(!string.IsNullOrEmpty(tagname) && !obj.tag.Equals(tagname)) continue;
			result.Add(obj);
		}
		return result.ToArray();
	}
	
	static public bool CheckTemp(GameObject obj)
	{
		return m_temp.ContainsKey(obj);
	}

	static public void CallSendMessage(string method, object option = null, GameObject target = null) {
		foreach(GameObject obj in m_temp.Keys) {
			if(obj == null) continue;
			// target is the one object excluded, not the only receiver.
			if(target != null && target.Equals(obj)) continue;
			// Without an option the parameterless SendMessage is used; the broadcast version below
			// always passes option and also reaches children.
			if(option == null)
				obj.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			else
				obj.SendMessage(method, option, SendMessageOptions.DontRequireReceiver);
		}
	}
	static public void CallBroadcastMessage(string method, object option = null, GameObject target = null) {
		foreach(GameObject obj in m_temp.Keys) {
			if(obj == null) continue;
			if(target != null && target.Equals(obj)) continue;
			obj.BroadcastMessage(method, option, SendMessageOptions.DontRequireReceiver);
		}
	}
}
