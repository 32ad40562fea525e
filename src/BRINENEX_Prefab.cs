/*
 * Serializable holder that exposes an inspector-assigned GameObject as a read-only property.
 */
using System;
using UnityEngine;

[Serializable]
public class BRINENEX_Prefab {

  [SerializeField]
  private GameObject _gameObject;

  public GameObject gameObject { get { return _gameObject; } }
}
