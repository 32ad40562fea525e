/*
 * Alternates two objects' visibility on a real-time clock, showing objectA for the first Interval
 * seconds of each period of twice Interval and objectB for the rest. Start and OnEnable pick the
 * side from the current phase, and Update flips only when the phase crosses Interval. With 0.5, a
 * time of 3.7 gives phase 0.7, so objectB shows.
 */
using UnityEngine;

public class BRINENEX_DisplayAlternately : MonoBehaviour {
    
    public GameObject objectA;
    public GameObject objectB;
    public float Interval = 0.5f;
    bool turn = false;
    
	void Start () {
        // Because realtimeSinceStartup is used, instances sharing an Interval stay in step, and
        // timeScale has no effect.
        var nowtime = Time.realtimeSinceStartup % (Interval * 2);
        if (nowtime < Interval)
        {
            turn = true;
        }
        else if (Interval <= nowtime)
        {
            if (turn)
                turn = false;
        }
        UpdateVisible(turn);
    }
    void OnEnable()
    {
        var nowtime = Time.realtimeSinceStartup % (Interval * 2);
        if (nowtime < Interval)
        {
            turn = true;
        }
        else if (Interval <= nowtime)
        {
            if (turn)
                turn = false;
        }
        UpdateVisible(turn);
    }
    void Update () {
        var nowtime = Time.realtimeSinceStartup % (Interval * 2);
        if (nowtime < Interval && !turn)
        {
            turn = true;
            UpdateVisible(turn);
        }
        else if (Interval <= nowtime && turn)
        {
            turn = false;
            UpdateVisible(turn);
        }
	}

    public void UpdateVisible(bool sideA)
    {
        NGUITools.SetActive(objectA, sideA);
        NGUITools.SetActive(objectB, !sideA);
    }
}
