/*
 * A state whose back button replaces it with a fresh boot state.
 */
using UnityEngine;

public class LLState_AssetBundleViewer : LLState_Base<AssetBundleViewer>
{
    public override void OnBackButton()
    {
        BackGroundFrame.next_state = new LLState_BootFrame();
    }
}
