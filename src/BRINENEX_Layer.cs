/*
 * Holds a layer number set in the Inspector; nothing here applies it.
 */
using UnityEngine;

public class BRINENEX_Layer : MonoBehaviour {

    public int SettingLayer;
}
