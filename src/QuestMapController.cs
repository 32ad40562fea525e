/*
 * On Awake, publishes this instance and its GameObject in static properties and records the local
 * scale of the child sprite named MapTexture for other code to read.
 */
using UnityEngine;
using System.Linq;
//クエスト遷移先表示の制御用ClassをMVCに
public class QuestMapController : MonoBehaviour {
    public static Vector2 sprite_rect{ get; set; } 
    public static GameObject anchor{ get; set; }
    public static QuestMapController instance{ get; set; }


	private void Awake()
    {
        instance = this;
        anchor = gameObject;
        sprite_rect = GetComponentsInChildren<UISprite>().FirstOrDefault(c => c.name == "MapTexture").transform.localScale;
    }

}
