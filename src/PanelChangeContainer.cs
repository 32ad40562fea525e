/*
 * Keeps a history of visited panels as a stack whose newest entry sits at index 0, plus a second
 * list of states passed through, both stored on the Lobby_Dungeon singleton. Every member does
 * nothing, or returns null or false, while that singleton is absent.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class PanelChangeContainer
{
	public System.Type type;
	/// <summary>
	/// Looked up again on each read from the BackGroundFrame state registered for type, so no
	/// GameObject is cached here.
	/// </summary>
	public GameObject panel
	{
		get { return BackGroundFrame.getInstance().getAdditionStateInstance(type).location_instance; }
	}
}

public class PanelChangeControllerCollection
{
	static List<PanelChangeContainer> throughState
	{
		get { return Lobby_Dungeon.getInstance().throughState; }
		set { Lobby_Dungeon.getInstance().throughState = value; }
	}
	
	static List<PanelChangeContainer> prevPanelCollection
	{
		get { return Lobby_Dungeon.getInstance().prevPanelCollection; }
		set { Lobby_Dungeon.getInstance().prevPanelCollection = value; }
	}
	
	/// <summary>
	/// Second-newest entry: after addPanel(A) then addPanel(B) the list is [B, A], so this is A and
	/// currentPanel is B; null with fewer than two entries.
	/// </summary>
	public static PanelChangeContainer prevPanel
	{
		get { 
			
			if(!Lobby_Dungeon.getInstance()) return null;
			
			return prevPanelCollection.Count <= 1 ? null :
				prevPanelCollection.ElementAt(1);}
	}
	
	public static PanelChangeContainer currentPanel
	{
		get{ 
			if(!Lobby_Dungeon.getInstance()) return null;
			
			return prevPanelCollection.Count <= 0 ? null :
				prevPanelCollection.ElementAt(0); }
	}
	
	public static void Reset()
	{
		if(!Lobby_Dungeon.getInstance()) return;
		prevPanelCollection.Clear();
		throughState.Clear();
	}
	
	public static void addPanel(PanelChangeContainer t)
	{
		if(!Lobby_Dungeon.getInstance()) return;
		prevPanelCollection.Insert(0, t);
	}
	//--------------------------
	public static void addThroughState(PanelChangeContainer t)
	{
		if(!Lobby_Dungeon.getInstance()) return;
		throughState.Insert(0, t);
	}
	//--------------------------
	
	public static void RemovePrev()
	{
		if(!Lobby_Dungeon.getInstance()) return;
		// Pops only the newest entry; on an empty list nothing happens.
		if(currentPanel != null)
			prevPanelCollection.RemoveAt(0);
	}
	
	public static bool ContaintsKey(System.Type t)
	{
		if(!Lobby_Dungeon.getInstance()) return false;
		// Matches the type in either list, so a state added only through addThroughState also
		// counts.
		return (from c in (prevPanelCollection.Concat(throughState)) select c.type).ToList().Contains(t);
	}
	
}
