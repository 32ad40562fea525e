/*
 * Routes lobby UI selections (footer tabs, return, purchase and stamina recovery) to lobby
 * sub-state changes through the inherited changeState. Each OnSelect_ handler first offers its
 * Event_Select_ action to the static InterPredicate, which can claim it, and then checks any
 * attached UIToggle. Most Event_Select_ methods defer the actual change through _EventNext, hosted
 * on the BackGroundFrame instance, so it runs only when lobby progress has finished and the screen
 * mask is hidden. Stamina recovery shows a confirmation dialog that chooses between a held
 * recovery item and paid currency, then calls the recovery API and reloads the profile and
 * monsters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI.Lobby.Shop;
using UI.Model;
using UnityEngine;

internal class APEvent_Lobby : APEvent_Lobby_ChildBase
{
	/// <summary>
	/// Hook that every OnSelect_ handler calls with the action it would run; returning true
	/// suppresses the normal handling. changeState resets it to null, so an installed predicate
	/// lasts only until the next state change.
	/// </summary>
	public static Predicate<Action> InterPredicate;

	/// <summary>
	/// Set while OnSelect_Gasha_GuideWait is waiting for a running guide; a run that finds it
	/// already set skips both the wait and the guide.
	/// </summary>
	private bool mOGGFlag;

	public static bool requestGetDeck;

	/// <summary>
	/// Item id searched for in the owner's items as the stamina recovery item; it is also the
	/// MstItem key for the name shown when such an item is held.
	/// </summary>
	private static int recover_itemid = 1;

	/// <summary>
	/// MstItem key whose name is shown in the recovery confirmation when no recovery item is held
	/// and paid currency is used instead.
	/// </summary>
	private static int ridermedal = 900;

	public static readonly string state_name_RecoverStaminaQuestBar = "Evemt_Select_RecoverStamina_QuestBar_Confirm";

	/// <summary>
	/// These names are compared with a dungeon lobby state's ToString by checkNowState and
	/// checkOldState.
	/// </summary>
	public static readonly string state_name_RaidTop = "LLState_Lobby_DungeonRaidTop";

	public static readonly string state_name_RaidTeamSelect = "LLState_Lobby_DungeonRaidTeamSelect";

	public static readonly string state_name_TeamSelect = "LLState_Lobby_DungeonTeamselect";

	public static readonly string state_name_SubMenu = "LLState_Lobby_DungeonSubMenu";

	private void Event_The_Touch_Screen()
	{
	}

	/// <summary>
	/// Shows the localized text for key in the lobby information bar. It does nothing unless a
	/// Lobby instance exists and its GameObject's location is exactly of type Lobby. A null args
	/// becomes an empty array, so Messages.get gets no format arguments.
	/// </summary>
	public static void callInformationWindow(string key, object[] args = null)
	{
		if (!LocationEntityBase<Lobby>.getInstance())
		{
			return;
		}
		if (LoadUri.getLocation(LocationEntityBase<Lobby>.getInstance().gameObject).GetType() != typeof(Lobby))
		{
			return;
		}
		LobbyInformationController.setActive(Messages.get(LocationEntityBase<Lobby>.getInstance().transform, key, args ?? new object[0]));
	}

	/// <summary>
	/// Queues a deferred SendMessage of the telegram's parameter. Because of the short-circuit,
	/// counter advances only on checks where lobby progress is finished, and the post-increment
	/// compares the old value: values 0 to 10 fail, so the message is sent on the 12th such check.
	/// </summary>
	private void Change_LobbyPanel(VALVORIASendMessageTelegram args)
	{
		string keyname = "Event_Select_DefaultPanel";
		int counter = 0;
		int countok = 10;
		QueboxCollection.createQueboxAndAddQue(keyname, () => LLState_Lobby.isProgressFinishAll() && counter++ > countok, delegate
		{
			SendMessage(args.Parameter);
		});
	}

	/// <summary>
	/// Skipped when InterPredicate claims the action. With no UIToggle the event always fires; with
	/// one it fires only when the toggle is on, so a toggle switching off doesn't trigger it. The
	/// other OnSelect_ handlers follow the same pattern.
	/// </summary>
	private void OnSelect_Home()
	{
		if (InterPredicate == null || !InterPredicate(Event_Select_Home))
		{
			UIToggle component = GetComponent<UIToggle>();
			if (component == null || component.value)
			{
				Event_Select_Home();
			}
		}
	}

	private void OnSelect_Dungeon()
	{
		if (InterPredicate == null || !InterPredicate(Event_Select_Dungeon))
		{
			UIToggle component = GetComponent<UIToggle>();
			if (component == null || component.value)
			{
				Event_Select_Dungeon();
			}
		}
	}

	private void OnSelect_Monster()
	{
		if (InterPredicate == null || !InterPredicate(Event_Select_Monster))
		{
			UIToggle component = GetComponent<UIToggle>();
			if (component == null || component.value)
			{
				Event_Select_Monster();
			}
		}
	}

	private void OnSelect_Shop()
	{
		if (InterPredicate == null || !InterPredicate(Event_Select_Shop))
		{
			UIToggle component = GetComponent<UIToggle>();
			if (component == null || component.value)
			{
				Event_Select_Shop();
			}
		}
	}

	/// <summary>
	/// Yields once per frame while a player guide runs, then opens the home tutorial step-three
	/// guide.
	/// </summary>
	private IEnumerator OnSelect_Gasha_GuideWait()
	{
		if (!mOGGFlag)
		{
			mOGGFlag = true;
			while (APEvent_PlayerGuide.IsPlayerGuideExec())
			{
				yield return true;
			}
			APEvent_PlayerGuide.OnPlayerGuide(".PGuide_Home_tutorial_03", true);
		}
		// Cleared on both paths, including by a run that found the flag already set.
		mOGGFlag = false;
	}

	private void OnSelect_Gasha()
	{
		if (InterPredicate == null || !InterPredicate(Event_Select_Gasha))
		{
			UIToggle component = GetComponent<UIToggle>();
			if (component == null || component.value)
			{
				Event_Select_Gasha();
				// During the home tutorial the next guide waits for the current one to finish;
				// otherwise the fast gacha guide opens at once. StartCoroutine is called by name
				// here, so renaming OnSelect_Gasha_GuideWait stops it from being found.
				if (APEvent_PlayerGuide.IsHomeTutorial())
				{
					StartCoroutine("OnSelect_Gasha_GuideWait");
				}
				else
				{
					APEvent_PlayerGuide.OnPlayerGuide(".PGuide_FastGasya", true);
				}
			}
		}
	}

	private void OnSelect_Friend()
	{
		if (InterPredicate == null || !InterPredicate(Event_Select_Friend))
		{
			UIToggle component = GetComponent<UIToggle>();
			if (component == null || component.value)
			{
				Event_Select_Friend();
			}
		}
	}

	private void OnSelect_Other()
	{
		if (InterPredicate == null || !InterPredicate(Event_Select_Other))
		{
			UIToggle component = GetComponent<UIToggle>();
			if (component == null || component.value)
			{
				Event_Select_Other();
			}
		}
	}

	/// <summary>
	/// Runs act at once when lobby progress is finished and the screen mask is hidden. Otherwise it
	/// waits 0.2 seconds and checks once more; if the lobby is still busy, act is dropped with no
	/// further retry.
	/// </summary>
	private IEnumerator _EventNext(Action act)
	{
		if (!LLState_Lobby.isProgressFinishAll() || ScreenMaskController.getInstance().transform.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(0.2f);
			if (!LLState_Lobby.isProgressFinishAll() || ScreenMaskController.getInstance().transform.gameObject.activeSelf)
			{
				yield break;
			}
		}
		act?.Invoke();
	}

	/// <summary>
	/// Unlike the other tabs, Home changes state immediately without going through _EventNext.
	/// </summary>
	private void Event_Select_Home()
	{
		changeState(typeof(LLState_Lobby_Home));
	}
	
	private void Event_Select_Dungeon()
	{
		// Both dungeon flags are set before changeState, so they are in place when the dungeon
		// state is entered.
		Action act = delegate
		{
			APEvent_Lobby_Dungeon.isQeustContinue = false;
			APEvent_Lobby_Dungeon.mSelectPrevEnable = true;
			changeState(typeof(LLState_Lobby_Dungeon));
		};
		// Hosted on BackGroundFrame rather than this component, so the deferred change depends on
		// that object's lifetime, not on this one's.
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(_EventNext(act));
	}

	private void Event_Select_Monster()
	{
		Action act = delegate
		{
			changeState(typeof(LLState_Lobby_Monster));
		};
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(_EventNext(act));
	}

	private void Event_Select_Shop()
	{
		Action act = delegate
		{
			changeState(typeof(LLState_Lobby_Shop));
		};
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(_EventNext(act));
	}

	private void Event_Select_Gasha()
	{
		Action act = delegate
		{
			changeState(typeof(LLState_Lobby_Gasha));
			// Reset after the state change, so the gacha menu's page index starts at 0.
			GachaTopMenu.nowPage = 0;
		};
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(_EventNext(act));
	}

	private void Event_Select_Friend()
	{
		Action act = delegate
		{
			changeState(typeof(LLState_Lobby_Friend));
		};
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(_EventNext(act));
	}

	private void Event_Select_Other()
	{
		Action act = delegate
		{
			changeState(typeof(LLState_Lobby_Other));
		};
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(_EventNext(act));
	}

	private void Event_Select_Return()
	{
		Static_Event_Select_Return();
	}

	/// <summary>
	/// Does nothing without a Lobby instance. The message is split on commas into a title, a YES
	/// label and a NO label, so it needs at least three parts. YES closes the dialog and queues a
	/// new LLState_BootFrame as BackGroundFrame's next state; NO only closes it.
	/// </summary>
	public static void Static_Event_Select_Return()
	{
		if (!LocationEntityBase<Lobby>.getInstance())
		{
			return;
		}
		string[] array = Messages.get(LocationEntityBase<Lobby>.getInstance().transform, "APEvent_Lobby.Event_Select_Return").Split(',');
		DialogController.setActive(array[0], new Dictionary<DialogController.selector, DialogController.Customize>
		{
			{
				DialogController.selector.YES,
				new DialogController.Customize
				{
					text = array[1],
					action = delegate
					{
						DialogController.setActive(false);
						BackGroundFrame.next_state = new LLState_BootFrame(true);
					}
				}
			},
			{
				DialogController.selector.NO,
				new DialogController.Customize
				{
					text = array[2],
					action = delegate
					{
						DialogController.setActive(false);
					}
				}
			}
		});
	}

	private void Evemt_Select_Purchese()
	{
		Action act = delegate
		{
			changeState(typeof(LLState_Purchase));
		};
		LocationEntityBase<BackGroundFrame>.getInstance().StartCoroutine(_EventNext(act));
	}

	public static void Event_TutorialName()
	{
		changeState(typeof(LLState_Lobby_TutorialName));
	}

	public static void Event_ToQuest()
	{
		changeState(typeof(LLState_Lobby_Dungeon));
	}

	/// <summary>
	/// Returns a new List copied from the owner's items on each access, or null when no item list
	/// is loaded.
	/// </summary>
	public static List<GetItemUserData> itemList
	{
		get
		{
			if (ParameterUserProfile.OwnerProfile.userItemList == null)
			{
				return null;
			}
			return ParameterUserProfile.OwnerProfile.userItemList.ToList();
		}
	}

	/// <summary>
	/// Returns the first entry with recover_itemid and num greater than 0. Returns null if there is
	/// no item list, no entry with that id, or only entries with num 0: one entry with id 1 and num
	/// 0 passes the Where count, but Find then returns null.
	/// </summary>
	public static GetItemUserData recoveritem
	{
		get
		{
			if (itemList != null && itemList.Where((GetItemUserData c) => c.item_id == recover_itemid).Count() > 0)
			{
				return itemList.Find((GetItemUserData c) => c.item_id == recover_itemid && c.num > 0);
			}
			return null;
		}
	}

	/// <summary>
	/// At full or higher stamina it only shows an already-max dialog. Otherwise, with no usable
	/// recovery item and totalPaidPoint below RecoveryEnergyCost, it offers to open Purchase.
	/// Otherwise it asks to confirm, and YES runs Event_Select_RecoverStamina. Each message is
	/// split on commas into two text lines, a YES label and a NO label.
	/// </summary>
	private void Evemt_Select_RecoverStamina_Confirm()
	{
		UserProfile ownerProfile = ParameterUserProfile.OwnerProfile;
		if (ownerProfile.stamina < ownerProfile.maxStamina)
		{
			if (recoveritem == null && ownerProfile.totalPaidPoint < APEvent_Lobby_Shop.RecoveryEnergyCost)
			{
				string[] array = Messages.get(base.transform, "APEvent_Lobby.Eror_StoneNotEnough", APEvent_Lobby_Shop.RecoveryEnergyCost).Split(',');
				DialogController.setActive(new string[2]
				{
					array[0],
					array[1]
				}, new Dictionary<DialogController.selector, DialogController.Customize>
				{
					{
						DialogController.selector.YES,
						new DialogController.Customize
						{
							text = array[2],
							action = delegate
							{
								DialogController.setActive(false);
								changeState(typeof(LLState_Purchase));
							}
						}
					},
					{
						DialogController.selector.NO,
						new DialogController.Customize
						{
							text = array[3],
							action = delegate
							{
								DialogController.setActive(false);
							}
						}
					}
				}, DialogRequestManager.Request.RequestType.message);
				return;
			}
			// With a recovery item held, the name comes from item 1 and the cost is 1; without
			// one, the name comes from item 900 and the cost is RecoveryEnergyCost.
			int num = ((recoveritem == null) ? ridermedal : recover_itemid);
			int num2 = ((recoveritem == null) ? APEvent_Lobby_Shop.RecoveryEnergyCost : 1);
			string[] array2 = Messages.get(base.transform, "APEvent_Lobby.Evemt_Select_RecoverStamina_Confirm", ILoadJsonUserDefault<MstItem>.GetInstance().Get(num.ToString()).name, num2).Split(',');
			DialogController.setActive(new string[2]
			{
				array2[0],
				array2[1]
			}, new Dictionary<DialogController.selector, DialogController.Customize>
			{
				{
					DialogController.selector.YES,
					new DialogController.Customize
					{
						text = array2[2],
						action = delegate
						{
							Event_Select_RecoverStamina();
						}
					}
				},
				{
					DialogController.selector.NO,
					new DialogController.Customize
					{
						text = array2[3],
						action = delegate
						{
							DialogController.setActive(false);
						}
					}
				}
			}, DialogRequestManager.Request.RequestType.message);
		}
		else
		{
			string[] array3 = Messages.get(base.transform, "APEvent_Lobby.RecoveryEnergyError_AlreadyMax").Split(',');
			DialogController.setActive(new string[2]
			{
				array3[0],
				array3[1]
			}, new Dictionary<DialogController.selector, DialogController.Customize>
			{
				{
					DialogController.selector.MU,
					new DialogController.Customize
					{
						text = array3[2],
						action = delegate
						{
							DialogController.setActive(false);
						}
					}
				}
			}, DialogRequestManager.Request.RequestType.message);
		}
	}

	/// <summary>
	/// Quest-bar variant of the confirmation. It does not check for full stamina and uses the _List
	/// message keys; otherwise it chooses the item, cost and dialogs the same way.
	/// </summary>
	public void Evemt_Select_RecoverStamina_QuestBar_Confirm(object from)
	{
		UserProfile ownerProfile = ParameterUserProfile.OwnerProfile;
		if (recoveritem == null && ownerProfile.totalPaidPoint < APEvent_Lobby_Shop.RecoveryEnergyCost)
		{
			string[] array = Messages.get(base.transform, "APEvent_Lobby.Eror_StoneNotEnough_List", APEvent_Lobby_Shop.RecoveryEnergyCost).Split(',');
			DialogController.setActive(new string[2]
			{
				array[0],
				array[1]
			}, new Dictionary<DialogController.selector, DialogController.Customize>
			{
				{
					DialogController.selector.YES,
					new DialogController.Customize
					{
						text = array[2],
						action = delegate
						{
							DialogController.setActive(false);
							changeState(typeof(LLState_Purchase));
						}
					}
				},
				{
					DialogController.selector.NO,
					new DialogController.Customize
					{
						text = array[3],
						action = delegate
						{
							DialogController.setActive(false);
						}
					}
				}
			}, DialogRequestManager.Request.RequestType.message);
			return;
		}
		int num = ((recoveritem == null) ? ridermedal : recover_itemid);
		int num2 = ((recoveritem == null) ? APEvent_Lobby_Shop.RecoveryEnergyCost : 1);
		string[] array2 = Messages.get(base.transform, "APEvent_Lobby.Evemt_Select_RecoverStamina_Confirm_List", ILoadJsonUserDefault<MstItem>.GetInstance().Get(num.ToString()).name, num2).Split(',');
		DialogController.setActive(new string[2]
		{
			array2[0],
			array2[1]
		}, new Dictionary<DialogController.selector, DialogController.Customize>
		{
			{
				DialogController.selector.YES,
				new DialogController.Customize
				{
					text = array2[2],
					action = delegate
					{
						Event_Select_RecoverStamina();
					}
				}
			},
			{
				DialogController.selector.NO,
				new DialogController.Customize
				{
					text = array2[3],
					action = delegate
					{
						DialogController.setActive(false);
					}
				}
			}
		}, DialogRequestManager.Request.RequestType.message);
	}

	/// <summary>
	/// Closes the confirmation, then calls the recovery API. The result message is fetched before
	/// the call and captured by the callback, which reloads owner profile and monster data before
	/// showing the result dialog.
	/// </summary>
	private void Event_Select_RecoverStamina()
	{
		DialogController.setActive(false);
		string[] array = Messages.get(base.transform, "APEvent_Lobby.Event_Select_RecoverStamina").Split(',');
		callAPI<LoadJsons_RecoveryEnergy>(delegate
		{
			OwnerProfileManager.Reload();
			MonsterManager.Reload();
			DialogController.setActive(new string[2]
			{
				array[0],
				array[1]
			}, new Dictionary<DialogController.selector, DialogController.Customize>
			{
				{
					DialogController.selector.MU,
					new DialogController.Customize
					{
						text = array[2],
						action = delegate
						{
							DialogController.setActive(false);
						}
					}
				}
			}, DialogRequestManager.Request.RequestType.message);
		});
	}

	/// <summary>
	/// Compares aStateName with the ToString of the current lobby state in the
	/// LLState_Lobby_Dungeon addition state. If that state or its current lobby state is absent,
	/// text stays null, so the result is true only for a null aStateName. checkOldState does the
	/// same with OldCurrentLobbyState.
	/// </summary>
	public static bool checkNowState(string aStateName)
	{
		string text = null;
		LLState_Lobby_Dungeon additionStateInstance = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_Dungeon>();
		if (additionStateInstance != null && additionStateInstance.currentLobbyState != null)
		{
			text = additionStateInstance.currentLobbyState.ToString();
		}
		return text == aStateName;
	}

	public static bool checkOldState(string aStateName)
	{
		string text = null;
		LLState_Lobby_Dungeon additionStateInstance = LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_Lobby_Dungeon>();
		if (additionStateInstance != null && additionStateInstance.OldCurrentLobbyState != null)
		{
			text = additionStateInstance.OldCurrentLobbyState.ToString();
		}
		return text == aStateName;
	}
}
