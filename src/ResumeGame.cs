/*
 * Stores the running quest's telegram as a Savedata_QuestMainMenu in the SaveGame, reads it back,
 * and deletes it. It also shows the resume dialog. That dialog's left choice starts LLState_Quest
 * from the save, and its right choice deletes the save.
 */
using System.Collections.Generic;

/// <summary>
/// Resuming a quest after the application stopped: the running quest is saved at its start points,
/// offered again at boot, and deleted when the quest ends.
/// </summary>
public static class ResumeGame
{
	public enum SavePoint
	{
		QuestCheckStart,
		QuestStart,
	}

	public static SavePoint lastSavePoint;

	static SaveGame save {
		get { return LocationDefault<BackGroundFrame>.getSaveInstance(); }
	}

	static QuestCheckTelegram currentTelegram()
	{
		// With no frame, or with neither state, the result is null, and Store then logs a warning
		// and saves nothing.
		var frame = LocationEntityBase<BackGroundFrame>.getInstance();
		if (frame == null) {
			return null;
		}
		// A quest state, whether current or added, wins over a quest check state.
		var quest = frame.getStateInstance<LLState_Quest>() ?? frame.getAdditionStateInstance<LLState_Quest>();
		if (quest != null) {
			return quest.questtelegram;
		}
		var check = frame.getStateInstance<LLState_QuestCheck>() ?? frame.getAdditionStateInstance<LLState_QuestCheck>();
		return check != null ? check.telegram : null;
	}

	public static void Event_SaveGame_Store(SavePoint point)
	{
		var telegram = currentTelegram();
		if (telegram == null) {
			Debug.LogWarning("ResumeGame.Event_SaveGame_Store: no quest @ {0}", point);
			return;
		}
		// lastSavePoint changes only when something is really stored.
		lastSavePoint = point;
		save.Store(new Savedata_QuestMainMenu() { quest = telegram });
	}

	public static Savedata_QuestMainMenu Event_SaveGame_Read()
	{
		return save.Read<Savedata_QuestMainMenu>();
	}

	public static void Event_SaveGame_Delete()
	{
		save.Delete<Savedata_QuestMainMenu>();
	}

	/// <summary>
	/// Message parts: title, message, resume label, discard label.
	/// </summary>
	public static void dialogResumeGame(Savedata_QuestMainMenu s)
	{
		// The message is split on commas. Fewer than three or four parts leave that button's text
		// null.
		var words = Messages.get(LocationEntityBase<BackGroundFrame>.getInstance().transform, "ResumeGame.dialogResumeGame").Split(',');
		var param = new Dictionary<DialogController.selector, DialogController.Customize> {
			{ DialogController.selector.left, new DialogController.Customize {
				text = words.Length > 2 ? words[2] : null,
				action = () => {
					DialogController.setActive(false);
					BackGroundFrame.next_state = new LLState_Quest(s);
				}
			} },
			{ DialogController.selector.right, new DialogController.Customize {
				text = words.Length > 3 ? words[3] : null,
				action = () => {
					DialogController.setActive(false);
					Event_SaveGame_Delete();
				}
			} },
		};
		DialogController.setActive(words, param);
	}
}
