using UnityEngine;
using System.Collections.Generic;
using LitJson;

// 辞書クラスのラッパー
class MyDictionary<TKey,TValue> : Dictionary<TKey,TValue>
{
}
