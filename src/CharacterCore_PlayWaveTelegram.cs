/*
 * Serializable tuning for a character's play-wave telegram: move speed, fade and wait times, a
 * turn frame count, out and in target positions, and three transition offsets, the origin and two
 * mirrored on x with negative z.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterCore_PlayWaveTelegram    // 各キャラ用電文担当クラス
{
    public float movespeed = 5f;

    public float fadetime = 0.8f;

    public float waittime = 0.1f;

    public int turnframe = 5;

    public Vector3 outtargetpos = new Vector3(0f, 0f, 100f);

    public Vector3 intargetpos = new Vector3(0f, 0f, -10f);

    public Vector3[] transitionpos = new Vector3[3]
    {
        new Vector3(0f,0f,0f ),
        new Vector3(-1,0f,-1 ),
        new Vector3(1,0f,-1 )
    };
}
