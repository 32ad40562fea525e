/*
 * A state whose back button replaces it with a fresh boot state.
 */
using UnityEngine;

public class LLState_BattleViewerSelect : LLState_Base<BattleViewerSelect>
{

    public override void OnBackButton()
    {
        BackGroundFrame.next_state = new LLState_BootFrame();
    }
}
