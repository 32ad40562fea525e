/*
 * Fills the quest team pages from the user's saved teams and lets the player flip through them. On
 * start a coroutine waits for the teams to load, sorts them by deckId and gives page i team i,
 * marking the main team's page. nowIndex is the shared state: nowDeckId, nowPage, the page buttons
 * and the Req methods all read it. Each page gets this object as its receiver, and long presses
 * and the extra button leave for the team screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Team select of a quest: one page (QuestTeamMenu) per team filled from the saved teams, the
/// team shown, the main team, and the way to the team screen to edit a team.
/// </summary>
public class QuestTeamSelectRoot : UIControllBase
{
	List<QuestTeamMenu> pages = new List<QuestTeamMenu>();
	List<DeckData> decks = new List<DeckData>();
	/// <summary>
	/// Index into both pages and decks; it is kept in range only by showPage.
	/// </summary>
	int nowIndex;

	public static QuestTeamSelectRoot instance { get; private set; }

	/// <summary>
	/// Id of the team shown (1 while the teams are not loaded).
	/// </summary>
	public int nowDeckId { get { return nowIndex < decks.Count ? decks[nowIndex].deckId : 1; } }

	public QuestTeamMenu nowPage { get { return nowIndex < pages.Count ? pages[nowIndex] : null; } }

	protected override void awakeControll()
	{
		base.awakeControll();
		instance = this;
		pages = GetComponentsInChildren<QuestTeamMenu>(true).ToList();
		foreach (var p in pages)
		{
			p.SetReceiver(this);
		}
		foreach (var b in new[] { new[] { "btn_next", "OnNextPage" }, new[] { "btn_prev", "OnPrevPage" } })
		{
			UIButton btn = getWidgetContainer<UIButton>(b[0]);
			if (btn != null)
			{
				AddEventTrigger(btn.gameObject, this, b[1]);
			}
		}
	}

	protected override void startControll()
	{
		StartCoroutine(setDeckData());
	}

	protected override void destroyControll()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	IEnumerator setDeckData()
	{
		var loader = ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>.GetInstance();
		// The loader instance may not exist yet, so it is fetched again after every frame until it
		// exists and has loaded.
		while (loader == null || !loader.isLoaded())
		{
			yield return true;
			loader = ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>.GetInstance();
		}
		decks = ILoadJsonUserNlib<JsonData_GetDeckDataAll, DeckData>.GetAll().Values.OrderBy(c => c.deckId).ToList();
		var mjlist = MonsterManager.JoinOfHaving().Where(c => c.trn != null).ToList();
		var ejlist = EquipManager.JoinOfHaving().Where(c => c.trn != null).ToList();
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		// FindIndex gives -1 when no team has the main deck id, and Max turns that into 0, so the
		// first page is shown.
		nowIndex = profile == null ? 0 : Mathf.Max(0, decks.FindIndex(c => c.deckId == profile.mainDeckId));
		// Only as many pages as there are both pages and teams are filled; with 3 pages and 2
		// teams, the third page stays empty.
		for (int i = 0; i < pages.Count && i < decks.Count; i++)
		{
			pages[i].SetAllCard(decks[i].deckData, decks[i].equip_deck_data, mjlist, ejlist);
			pages[i].SetPageNo(i + 1);
			pages[i].SetSupportCardAuto();
			pages[i].SetMainTeamToggle(i == nowIndex);
			// One page is filled per frame.
			yield return true;
		}
		showPage(nowIndex);
	}

	void showPage(int index)
	{
		if (pages.Count == 0)
		{
			return;
		}
		// Wraps around both ways: with 3 pages, index -1 gives (-1 + 3) % 3 = 2 and index 3 gives
		// 6 % 3 = 0.
		nowIndex = (index + pages.Count) % pages.Count;
		for (int i = 0; i < pages.Count; i++)
		{
			NGUITools.SetActive(pages[i].gameObject, i == nowIndex);
		}
		pages[nowIndex].CheckIconRead();
		pages[nowIndex].UpdateMenuStatus();
	}

	void OnNextPage()
	{
		showPage(nowIndex + 1);
	}

	void OnPrevPage()
	{
		showPage(nowIndex - 1);
	}

	/// <summary>
	/// Teams are edited on the team screen.
	/// </summary>
	void toTeamScreen()
	{
		APEvent_Lobby_ChildBase.changeState(typeof(LLState_Lobby_MonsterHensei));
	}

	void OnMenuCardLongPress(QuestTeamMenuCard card)
	{
		toTeamScreen();
	}

	void OnMenuEquipLongPress(MonsterHenseiMenuEquip equip)
	{
		toTeamScreen();
	}

	void OnMenuExtraClick(QuestTeamMenuExtra extra)
	{
		toTeamScreen();
	}

	void ReqSetDeckData(int[] ids)
	{
		if (nowIndex < decks.Count)
		{
			// Only the loaded team in this list changes; nothing here sends it anywhere.
			decks[nowIndex].deckData = ids;
		}
	}

	/// <summary>
	/// The team shown becomes the main team.
	/// </summary>
	void ReqSetNowMainDeck()
	{
		UserProfile profile = ParameterUserProfile.OwnerProfile;
		if (profile != null)
		{
			// Pages show the main team by index, so the toggles are set again below.
			profile.mainDeckId = nowDeckId;
		}
		for (int i = 0; i < pages.Count; i++)
		{
			pages[i].SetMainTeamToggle(i == nowIndex);
		}
	}
}
