/*
 * Holds a note for the Inspector and removes itself as soon as it wakes.
 */
using UnityEngine;

public class BRINENEX_Memo : MonoBehaviour {

    public string memoText;
    void Awake() {
        Destroy(this);
    }
}
