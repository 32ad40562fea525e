using UnityEngine;
using System.Collections; // required for Coroutines
using System.Collections.Generic; // required for Lists
using System.Runtime.Serialization.Formatters.Binary; // required for Serialization
using System.IO; // required for Save/Load

public class Develop_AnimationStateView : MonoBehaviour
{
    public AnimationState state;
    /// <summary>
    /// Logs on every frame while a state is assigned.
    /// </summary>
    void Update()
    {
        if (this.state != null)
            Debug.Log("...state {0}/ {1}", state.time, Time.timeScale);
    }
}
