/*
 * Keeps on-screen indicators in a UI layer for characters that are outside the viewport. At start
 * a coroutine waits for a screen root under the parent. It then reads the root's direct children:
 * those named area and viewport give rectangle edges, and every other child becomes a hidden
 * marker template keyed by its name. Callers register per-enemy clones of the target template and
 * call UpdateMarkerOfCharacter with each new position. That method projects the position through
 * the field camera, shows the marker only when the point falls outside the viewport rectangle, and
 * pins it to the edge of the area rectangle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ScreenMarkerController : SystemBase<ScreenMarkerController> 
{
    /// <summary>
    /// Cached child references of one marker object; battle_marker stays null when the marker has
    /// no battlemark child.
    /// </summary>
    [Serializable]
    public class MarkerInfo
    {
        public GameObject marker_object;
        public GameObject effect_object;
        public GameObject battle_marker;    // 戦闘中か否か
        public UISprite disp_sprite;
        public UISprite effect_sprite;
    }
    /// <summary>
    /// Rectangle in the local coordinates of the screen root, with edges derived from a widget's
    /// size centred on its local position.
    /// </summary>
    [Serializable]
    public class ScreenControllInfo
    {
        public float width;
        public float height;
        public float top_edge;
        public float under_edge;
        public float right_edge;
        public float left_edge;
    }
    /// <summary>
    /// Member names are compared with child object names through ToString, so the hierarchy must
    /// use area and viewport exactly.
    /// </summary>
    public enum SCREEN_TYPE
    {
        area,           // 表示可能領域（エリア外のマーカー）
        viewport,       // スクリーン枠
    }
    /// <summary>
    /// マーカー情報リスト　※key(GameObject名)
    /// </summary>
    private Dictionary<string, MarkerInfo> m_marker_infos;
    /// <summary>
    /// スクリーン情報リスト　※key=SCREEN_TYPE
    /// </summary>
    private Dictionary<SCREEN_TYPE, ScreenControllInfo> m_screen_controll_infos;

    /// <summary>
    /// Holds the last read screen size; the getter refreshes it from Screen.width and Screen.height
    /// on every access, so it follows resolution changes.
    /// </summary>
    private Vector2 m_screen_size = Vector2.zero;
    public Vector2 ScreenSize
    {
        get
        {
            if (!m_screen_size.x.Equals(Screen.width))
                m_screen_size.x = Screen.width;
            if (!m_screen_size.y.Equals(Screen.height))
                m_screen_size.y = Screen.height;
            return m_screen_size;
        }
    }

    /// <summary>
    /// Half of ScreenSize, recomputed on each get; UpadteMarker subtracts it so that screen pixels
    /// become offsets from the centre.
    /// </summary>
    private Vector2 m_center_position = Vector2.zero;
    public Vector2 CenterPosition 
    {
        get 
        {
            if (!m_center_position.x.Equals(ScreenSize.x / 2f))
                m_center_position.x = ScreenSize.x / 2f;
            if (!m_center_position.y.Equals(ScreenSize.y / 2f))
                m_center_position.y = ScreenSize.y / 2f;
            return m_center_position;
        }
    }
    private float m_ratio;
    /// <summary>
    /// Scale from screen pixels to UI units: screen_manualWidth divided by the current width. For
    /// example, 1280 over 1920 gives about 0.667, so a 300 pixel offset becomes 200 units.
    /// </summary>
    public float Ratio
    {
        get
        {
            float ratio = LoaderSetting.instance.screen_manualWidth;
            if (!m_ratio.Equals(ratio / ScreenSize.x))
                m_ratio = ratio / ScreenSize.x;
            return m_ratio;
        }
    }
    /// <summary>
    /// Root under which markers live; null until InitializeCorutine finds it, and most methods
    /// assume that both it and m_marker_infos are set.
    /// </summary>
    private Transform m_screen_transform;

    /// <summary>
    /// Field camera position flattened to the ground plane y = 0.
    /// </summary>
    private Vector3 m_camera_position
    {
        get
        {
            Vector3 result = ObjectCamera.Fieldbox.transform.position;
            result.y = 0;
            return result;
        }
    }
    private Vector3 m_camera_marker_position
    {
        get
        {
            // Returns zero when FieldInterface or its camera marker is missing, which makes
            // m_camera_distance the camera's horizontal distance from the origin.
            if (FieldInterface.getInstance() == null || FieldInterface.getInstance().m_camera_marker == null)
                return Vector3.zero;
            Vector3 result = FieldInterface.getInstance().m_camera_marker.transform.position;
            result.y = 0;
            return result;
        }
    }
    /// <summary>
    /// Horizontal distance between the camera and its marker, the depth that UpadteMarker compares
    /// projections against.
    /// </summary>
    private float m_camera_distance
    {
        get
        {
            return Vector3.Distance(m_camera_position, m_camera_marker_position);
        }
    }
	// Use this for initialization
	void Start () 
    {
        StartCoroutine(InitializeCorutine());
	}

    private IEnumerator InitializeCorutine()
    {
        // Polls once per frame until the parent has the screen root child; transform.parent must
        // exist, or the FindChild call throws.
        while(m_screen_transform == null)
        {
            yield return true;
            m_screen_transform = transform.parent.FindChild(PrefabPath.screen_parent);
        }

        InitilizeScreenMarkerInfo();
    }

    private void InitilizeScreenMarkerInfo()
    {
        // Activated before the scan, because GetComponentsInChildren without includeInactive skips
        // inactive objects.
        m_screen_transform.gameObject.SetActive(true);
        m_marker_infos = new Dictionary<string, MarkerInfo>();
        m_screen_controll_infos = new Dictionary<SCREEN_TYPE, ScreenControllInfo>();

        foreach (Transform child in m_screen_transform.GetComponentsInChildren<Transform>())
        {
            // GetComponentsInChildren also returns the root and deeper descendants. Only direct
            // children are used, so nested base, eff and battlemark objects are not taken as
            // markers.
            if (!child.parent.Equals(m_screen_transform))
                continue;

            if (child.name.Equals(SCREEN_TYPE.area.ToString()))
            {
                // The first child with this name wins; later ones are skipped.
                if (m_screen_controll_infos.ContainsKey(SCREEN_TYPE.area))
                    continue;
                UIWidget sprite = child.GetComponent<UIWidget>();
                ScreenControllInfo info = new ScreenControllInfo();
                info.width = sprite.width;
                info.height = sprite.height;
                // Example: width 800 and height 400 at local position (10, -20) give top 180,
                // under -220, left -390 and right 410.
                info.top_edge = (info.height / 2f) + child.transform.localPosition.y;
                info.under_edge = -(info.height / 2f) + child.transform.localPosition.y;
                info.left_edge = -(info.width / 2f) + child.transform.localPosition.x;
                info.right_edge = (info.width / 2f) + child.transform.localPosition.x;
                m_screen_controll_infos.Add(SCREEN_TYPE.area, info);
            }
            else if (child.name.Equals(SCREEN_TYPE.viewport.ToString()))
            {
                if (m_screen_controll_infos.ContainsKey(SCREEN_TYPE.viewport))
                    continue;
                UIWidget sprite = child.GetComponent<UIWidget>();
                ScreenControllInfo info = new ScreenControllInfo();
                info.width = sprite.width;
                info.height = sprite.height;
                info.top_edge = (info.height / 2f) + child.transform.localPosition.y;
                info.under_edge = -(info.height / 2f) + child.transform.localPosition.y;
                info.left_edge = -(info.width / 2f) + child.transform.localPosition.x;
                info.right_edge = (info.width / 2f) + child.transform.localPosition.x;
                m_screen_controll_infos.Add(SCREEN_TYPE.viewport, info);
            }
            else
            {
                // Any other child becomes a template, hidden until UpadteMarker finds it off the
                // viewport.
                SetMarkerInfo(child.gameObject);
                child.gameObject.SetActive(false);
            }
        }

        // スクリーン枠が未定義だったら表示最大領域を表示領域とする
        if (!m_screen_controll_infos.ContainsKey(SCREEN_TYPE.viewport))
        {
            // Requires an area child, since the dictionary indexer throws if none was found. Both
            // keys then share the same info object.
            ScreenControllInfo info = m_screen_controll_infos[SCREEN_TYPE.area];
            m_screen_controll_infos.Add(SCREEN_TYPE.viewport, info);
        }
    }

    private void SetMarkerInfo(GameObject obj)
    {
        // A repeated name replaces the registered entry; the older GameObject itself is left in
        // the hierarchy.
        if (m_marker_infos.ContainsKey(obj.name))
        {
            Debug.LogWarning("{0} is a duplicate. {0} is remove.", obj.name);
            m_marker_infos.Remove(obj.name);
        }

        MarkerInfo info = new MarkerInfo();
        info.marker_object = obj;
        // Find on base and eff must succeed, or the .gameObject access throws; battlemark is
        // optional.
        info.disp_sprite = obj.transform.Find("base").gameObject.GetComponent<UISprite>();
        info.effect_object = obj.transform.Find("eff").gameObject;
        info.effect_sprite = info.effect_object.GetComponent<UISprite>();
        if (obj.transform.Find("battlemark") != null)
            info.battle_marker = obj.transform.Find("battlemark").gameObject;

        m_marker_infos.Add(obj.name, info); 
    }

    public void ChangeActiveMode(bool is_active)
    {
        // Shows or hides every marker at once by toggling the root.
        m_screen_transform.gameObject.SetActive(is_active);
    }

    public void SetMarkerToEnemy(CharacterCore core)
    {
        // On the final step a boss uses the fixed boss marker from the templates, so no clone is
        // made.
        if (StepLoaderController.instance.dataclass.current >= StepLoaderController.instance.dataclass.max && core.IsBoss)
            return;

        // Only keymen and characters with a step trigger or loop setting get a clone of the target
        // template.
        if (core.IsKeyman || !string.IsNullOrEmpty(core.character_setting.step_the_trigger_id) || !string.IsNullOrEmpty(core.character_setting.step_in_loop_man))
            StartCoroutine(SetMarkerToEnemyCorutine("target", core));
    }
    
    private IEnumerator SetMarkerToEnemyCorutine(string marker_name, CharacterCore core)
    {
        // Waits frame by frame until the target template is registered, since this can run before
        // InitializeCorutine finishes.
        if (m_marker_infos == null || !m_marker_infos.ContainsKey(marker_name))
        {
            while (true)
            {   // ターゲットプレハブ設定次第では情報の取得に失敗してしまうときがあったので、暫定対処
                yield return true;
                if (m_marker_infos != null && m_marker_infos.ContainsKey(marker_name))
                    break;
            }
        }

        // The clone is parented under the screen root and created with the character's object
        // name, which GetMarkerName uses as the key for keymen; SetMarkerInfo then registers the
        // clone by its object name.
        GameObject new_marker = FactoryPrefab.Create(m_marker_infos[marker_name].marker_object, m_screen_transform, core.gameObject.name, true);
        SetMarkerInfo(new_marker);
    }

    public void ChangeMarkerSprite(CharacterCore core)
    {
        // Throws if no marker is registered under the returned name. An empty sprite name leaves
        // the sprite unchanged; the base and effect sprites are switched together, and only when
        // the name differs.
        string prefab_name = GetMarkerName(core);
        string spritename = BattleDefine.GetMarkerSpriteListName(core.gameObject.name);
        if (!string.IsNullOrEmpty(spritename))
        {
            if (!m_marker_infos[prefab_name].disp_sprite.spriteName.Equals(spritename))
            {
                m_marker_infos[prefab_name].disp_sprite.spriteName = spritename;
                m_marker_infos[prefab_name].effect_sprite.spriteName = spritename;
            }
        }
    }

    private string GetMarkerName(CharacterCore core)
    {
        string marker_name = string.Empty;
        if (ObjectPlayer.IsMatchType(core.gameObject))
        {
            int num;
            // Players map to one of three shared markers: name 1 gives marker1, 2 gives marker2, 3
            // gives marker3 and 4 gives marker1 again. A non-numeric name counts as 0 and also
            // gives marker1.
            if (!int.TryParse(core.gameObject.name, out num))
                num = 0;
            else
                --num;
            marker_name = string.Format("marker{0}", (num % 3) + 1);
        }
        else if (StepLoaderController.instance.dataclass.current >= StepLoaderController.instance.dataclass.max && core.IsBoss)
        {
            // The checks run in order, so a player is never treated as the boss, and a final-step
            // boss that is also a keyman uses boss.
            marker_name = "boss";
        }
        else if (core.IsKeyman)
        {
            marker_name = core.gameObject.name;
        }

        // Empty when no case matches; UpdateMarkerOfCharacter treats that as having no marker.
        return marker_name;
    }

    public void UpdateMarkerOfCharacter(Vector3 position,CharacterCore core)
    {
        string marker_name = GetMarkerName(core);
        if (string.IsNullOrEmpty(marker_name))
            return;

        // Also skips characters whose clone is not registered yet, for example while
        // SetMarkerToEnemyCorutine is still waiting.
        if (!m_marker_infos.ContainsKey(marker_name))
            return;

        // 共通のイメージ
        UpadteMarker(position,marker_name,core);
    }

    private void UpadteMarker(Vector3 position, string marker_name, CharacterCore core)
    {
        bool is_over = false;
        Vector3 result = Vector3.zero;
        Vector3 enemy_position = position;

        // Projects a point one unit above the position; z is the depth in front of the camera.
        Vector3 target_position = ObjectCamera.Fieldbox.WorldToScreenPoint(enemy_position + Vector3.up);
        // カメラ范囲外だったら 
        if (target_position.z <= 0)
        {
            // A point behind the camera has no usable screen y, so the marker goes to the bottom
            // edge of the area.
            result.y = this.m_screen_controll_infos[SCREEN_TYPE.area].under_edge;
            is_over = true;
        }
        else
        {
            // Example: with a 1080-high screen and Ratio 0.667, screen y 1000 gives (1000 - 540) *
            // 0.667, about 307. If the viewport top edge is 300, the marker is pinned to the area
            // top edge. The tests use viewport edges, and the placement uses area edges.
            result.y = (target_position.y - this.CenterPosition.y) * this.Ratio;
            // 上にはみ出ていないかチェック
            if (m_screen_controll_infos[SCREEN_TYPE.viewport].top_edge < result.y)
            {   // 上
                result.y = m_screen_controll_infos[SCREEN_TYPE.area].top_edge;
                is_over = true;
            }
            // 下にはみ出ていないかチェック
            else if (m_screen_controll_infos[SCREEN_TYPE.viewport].under_edge > result.y)
            {   // 下
                result.y = m_screen_controll_infos[SCREEN_TYPE.area].under_edge;
                is_over = true;
            }
        }


        //  カメラとカメラ目標地点とキャラまでのどれが近いか  ---------------------------
        if (target_position.z < this.m_camera_distance)
        {   //  キャラのほうが近い
            // When the point is nearer than the camera's marker, including behind the camera, it
            // is moved along the camera forward by the shortfall, flattened to y = 0 and
            // reprojected. Only x is taken from this new projection; y was fixed above.
            enemy_position += ObjectCamera.Fieldbox.transform.forward * (this.m_camera_distance - target_position.z);
            enemy_position.y = 0;
            target_position = ObjectCamera.Fieldbox.WorldToScreenPoint(enemy_position + Vector3.up);
        }

        // 座標計算
        result.x = (target_position.x - this.CenterPosition.x) * this.Ratio;

        // 左右にはみ出ていないかチェック --------------------------
        if (m_screen_controll_infos[SCREEN_TYPE.viewport].left_edge > result.x)
        {   // 左
            // Left and right use the same viewport test and area placement as the vertical check.
            result.x = m_screen_controll_infos[SCREEN_TYPE.area].left_edge;
            is_over = true;
        }
        else if (m_screen_controll_infos[SCREEN_TYPE.viewport].right_edge < result.x)
        {   // 右
            result.x = m_screen_controll_infos[SCREEN_TYPE.area].right_edge;
            is_over = true;
        }

        // The marker is visible only while is_over is true, meaning the character is off the
        // viewport; SetActive is called only when the state changes.
        if (!m_marker_infos[marker_name].marker_object.activeSelf
            && is_over != false)
            m_marker_infos[marker_name].marker_object.SetActive(is_over);
        else if(m_marker_infos[marker_name].marker_object.activeSelf
            && !is_over)
            m_marker_infos[marker_name].marker_object.SetActive(is_over);
        
        // On-screen characters get no further update, so position, sprite and effect keep their
        // last values until the marker reappears.
        if (!m_marker_infos[marker_name].marker_object.activeSelf)
            return;

        // 強制戦闘状態チェック
        if (m_marker_infos[marker_name].battle_marker != null)
        {
            // Only markers with a battlemark child follow the gauge's battle state.
            bool is_battle = core.GaugeController.GetBattleState();
            ChangeBattleState(core, is_battle);
        }


        // 位置適応
        m_marker_infos[marker_name].marker_object.transform.localPosition = result;

        // スプライト変更チェック
        ChangeMarkerSprite(core);

        // 瀕死になっていること
        if (core.GaugeController.isDying())
        {
            // The effect child is shown while the gauge reports dying.
            m_marker_infos[marker_name].effect_object.SetActive(true);
        }
        else
        {
            m_marker_infos[marker_name].effect_object.SetActive(false);
        }
    }

    /// <summary>
    /// bossマーカー以外
    /// </summary>
    /// <param name="core"></param>
    public void DestroyEnemyMarker(CharacterCore core)
    {
        string marker_name = GetMarkerName(core);
        // Bosses keep their template marker and only hide it, so it can be reused. Keyman clones
        // are destroyed and unregistered, and other names are left alone.
        if (m_marker_infos.ContainsKey(marker_name))
        {
            if (core.IsBoss)
            {
                m_marker_infos[marker_name].marker_object.SetActive(false);
                m_marker_infos[marker_name].effect_object.SetActive(false);
            }
            else if (core.IsKeyman)
            {
                Destroy(m_marker_infos[marker_name].marker_object);
                m_marker_infos.Remove(marker_name);
            }
        }
    }

    /// <summary>
    /// プレイヤー死んだらマーカー消す処理
    /// </summary>
    /// <param name="core"></param>
    public void DeathPlayerMarker(CharacterCore core)
    {
        string marker_name = GetMarkerName(core);
        // Throws if no marker is registered for the player's name. The marker is only hidden, so a
        // later UpdateMarkerOfCharacter can show it again.
        if (m_marker_infos[marker_name].marker_object.activeSelf)
            m_marker_infos[marker_name].marker_object.SetActive(false);
    }
    /// <summary>
    /// 戦闘中に切り替え（プレイヤー）
    /// </summary>
    /// <param name="core"></param>
    /// <param name="is_state"></param>
    public void ChangeBattleState(CharacterCore core, bool is_state)
    {
        string marker_name = GetMarkerName(core);
        if (m_marker_infos[marker_name].battle_marker != null)
        {
            bool is_battle = core.GaugeController.GetBattleState();
            // Writes only on change, driven by is_state.
            if (!m_marker_infos[marker_name].battle_marker.activeSelf.Equals(is_state))
            {
                m_marker_infos[marker_name].battle_marker.SetActive(is_state);
            }

        }
    }

    public void ResetMarkerInfo()
    {
       // Safe to call before initialisation, when the dictionary is null. Only the entries are
       // dropped; marker GameObjects stay in the hierarchy, and UpdateMarkerOfCharacter does
       // nothing until markers are registered again.
       if(m_marker_infos != null)
            m_marker_infos.Clear();
    }
}
