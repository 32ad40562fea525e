using UnityEngine;

namespace UI.Model
{
	/// <summary>
	/// Keeps the lobby footer toggles in step with the lobby state: the toggle named after the
	/// state's tab (LLState_Lobby_Monster: "Monster") is turned on.
	/// </summary>
	public static class UIToggleChanger
	{
		public static void ChangeLobbyFooterToggle(string statename)
		{
			ChangeLobbyFooterToggleResponse(statename);
		}

		/// <summary>
		/// True when the footer is there and a toggle for the state was turned on.
		/// </summary>
		public static bool ChangeLobbyFooterToggleResponse(string statename)
		{
			var footer = LobbyFooterController.Instance;
			if (footer == null || string.IsNullOrEmpty(statename)) {
				return false;
			}
			var key = statename.Replace("LLState_Lobby_", string.Empty).ToLower();
			foreach (var toggle in footer.GetComponentsInChildren<UIToggle>(true)) {
				if (toggle.name.ToLower().Contains(key)) {
					toggle.value = true;
					return true;
				}
			}
			return false;
		}
	}
}
