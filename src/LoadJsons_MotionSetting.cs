/*
 * Supplies MotionSetting records from the inherited data store by index and builds a default
 * record when an index has none. Get is the entry point. A miss calls SetMotionSetting, which
 * stores a record whose attack01 depends on the index prefix, so later calls return that same
 * object. CheckMotion is a static validator: it walks the MOTION enum names, reads the matching
 * MotionSetting properties by reflection and reports clip names missing from a given list.
 * checkMotionName is an editor context-menu action that logs the collected clip names and any
 * names that repeat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using SMS.meta;
using SMS;
using System.Linq;

public class LoadJsons_MotionSetting : ILoadJsonUserDefault<MotionSetting>
{

    /// <summary>
    /// Each member name must match a MotionSetting property name exactly, because CheckMotion looks
    /// properties up by these names; the order follows the property order in MotionSetting.
    /// </summary>
    public enum MOTION
    {
        idle,
        charge,
        move,
        brake,
        turn,
        gutspose,
        gutspose_loop,
        preskill,
        wave_win,
        damage01,
        damage02,
        damage03,
        damage04,
        damage05,
        death,
        death_loop,
        stand_up,
        shattered,
        shattered_landing,
        shattered_death,
        shattered_wall,
        spin,
        spin_loop,
        attack01,
        attack02,
        attack03,
        attack04,
        attack05,
        attack06,
        attack07,
        attack08,
        attack09,
        attack10,
        attack11,
        attack12,
        attack13,
        attack14,
        attack15,
        skill01,
        skill02,
        skill03,
        skill04,
        skill05,
        skill06,
        skill07,
        skill08,
        skill09,
        skill10,
        figurepose01,
        figurepose02,
        figurepose03,
        figurepose04,
        figurepose05,
        figurepose06,
        figurepose07,
        figurepose08,
        figurepose09,
        figurepose10,
        enchant,
        evolution,
        change_in,
        change_out,
    }

    public override string getApiName()
    {
        return base.getApiName();
    }
    /// <summary>
    /// モーション設定を取得（設定が無ければ作る）
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public override MotionSetting Get(string index)
    {
        // A missing index does not throw here, because the record is created and stored before the
        // indexer reads it; repeated calls for the same index return the stored object.
        if(!data.ContainsKey(index))
        {
            SetMotionSetting(index);
        }
        return data[index];        
    }

    /// <summary>
    /// Only attack01 is set, and every other motion property stays null; an index with neither
    /// prefix gets an empty attack01.
    /// </summary>
    private void SetMotionSetting(string index)
    {
        string attack01 = string.Empty;     //通常攻撃

        // The laser prefix is tested first, so an index that matches both prefixes gets the laser
        // motion.
        if(index.StartsWith(BattleDefine._laser_name_head))
        {
            //若衆兵用(sub_xxxやboss_xxx)
            attack01 = BattleDefine._laser_motion;
        }
        else if(index.StartsWith(BattleDefine._missile_name_head))
        {
            //新規追加時には _ms_spup などの名前があるので、_ms_でマッチする
            attack01 = BattleDefine._missale_motion;
        }

        MotionSetting ms = new MotionSetting();
        ms.index = index;
        ms.attack01 = attack01;

        // Reached only from Get after it found no entry, so this Add does not collide with an
        // existing key.
        data.Add(index, ms);
    }

    [ContextMenu("check motion name")]
    private void checkMotionName()
    {
        // This local dictionary hides the inherited data. Its keys are a running counter across
        // all records, so equal clip names from different records never clash as keys and can be
        // grouped below.
        Dictionary<int, string> data = new Dictionary<int,string>();
        int index = 0;
        MotionSetting[] motion_settings = this.data.Values.ToArray();
        foreach(MotionSetting ms in motion_settings)
        {
            data.Add(index++, ms.idle);
            data.Add(index++, ms.charge);
            data.Add(index++, ms.move);
            data.Add(index++, ms.brake);
            data.Add(index++, ms.turn);
            data.Add(index++, ms.gutspose);
            data.Add(index++, ms.gutspose_loop);
            data.Add(index++, ms.preskill);
            data.Add(index++, ms.wave_win);
            data.Add(index++, ms.damage01);
            data.Add(index++, ms.damage02);
            data.Add(index++, ms.damage03);
            data.Add(index++, ms.damage04);
            data.Add(index++, ms.damage05);
            data.Add(index++, ms.death);
            data.Add(index++, ms.death_loop);
            data.Add(index++, ms.stand_up);
            data.Add(index++, ms.shattered);
            data.Add(index++, ms.shattered_landing);
            data.Add(index++, ms.shattered_death);
            data.Add(index++, ms.shattered_wall);
            data.Add(index++, ms.spin);
            data.Add(index++, ms.spin_loop);
            data.Add(index++, ms.attack01);
            data.Add(index++, ms.attack02);
            data.Add(index++, ms.attack03);
            data.Add(index++, ms.attack04);
            data.Add(index++, ms.attack05);
            data.Add(index++, ms.attack06);
            data.Add(index++, ms.attack07);
            data.Add(index++, ms.attack08);
            data.Add(index++, ms.attack09);
            data.Add(index++, ms.attack10);
            data.Add(index++, ms.attack11);
            data.Add(index++, ms.attack12);
            data.Add(index++, ms.attack13);
            data.Add(index++, ms.attack14);
            data.Add(index++, ms.attack15);
            data.Add(index++, ms.skill01);
            data.Add(index++, ms.skill02);
            data.Add(index++, ms.skill03);
            data.Add(index++, ms.skill04);
            data.Add(index++, ms.skill05);
            data.Add(index++, ms.figurepose01);
            data.Add(index++, ms.figurepose02);
            data.Add(index++, ms.figurepose03);
            data.Add(index++, ms.figurepose04);
            data.Add(index++, ms.enchant);
            data.Add(index++, ms.evolution);
            data.Add(index++, ms.change_in);
            data.Add(index++, ms.change_out);
        }
        {
            // Drops null or empty names and names with the listed prefixes; the remaining names
            // keep counter order, so each record's names stay together.
            List<string> result = new List<string>();
            /* 登録されている全モーションリスト */
            result = ((from c in data
                        where !string.IsNullOrEmpty(c.Value) &&
                        /* 特定文字列始まりのはここでは除外する */
                        !c.Value.StartsWith("Cmn") &&
                        !c.Value.StartsWith("dummy_mot") &&
                        !c.Value.StartsWith("C_") &&
                        !c.Value.StartsWith("P_") &&
                        !c.Value.StartsWith("R_") &&
                        !c.Value.StartsWith("E_") &&
                        !c.Value.StartsWith(BattleDefine._laser_name_head) &&
                        !c.Value.StartsWith(BattleDefine._laser_name_head)
                        select c.Value)
                        ).ToList();
            Debug.Log("all list! {0}", result.Count);
            Debug.Log("\n" + string.Join("\n", result.ToArray()));
            /* 登録されているモーションのダブりリスト */
            result = ((from x in result
                      group x by x into g
                      where g.Count() > 1
                      select g.Key)).ToList();
            Debug.Log("duplicate list! {0}", result.Count);
            Debug.Log("\n" + string.Join("\n", result.ToArray()));

        }
    }

    /// <summary>
    /// モーション設定のNullチェック
    /// </summary>
    public static string CheckMotion(MotionSetting motion_setting, List<string> motion_list)
    {
        // Stays empty when every checked clip is in motion_list, so an empty return means the
        // setting passed.
        string result = string.Empty;
        // A null setting returns a fixed message at once instead of an empty string.
        if (motion_setting == null)
        {
            result = "LoadJsons_MotionSettingに設定なし";
            return result;
        }
        string[] property_names = Enum.GetNames(typeof(MOTION));
        foreach (string name in property_names)
        {
            // The returned info is used without a null check, so every MOTION name has to resolve
            // to a property.
            PropertyInfo info = MyRefretion.GetProperty<MotionSetting>(motion_setting, name);
            // Null properties are skipped and never count as missing; an empty string is still
            // looked up.
            if(info.GetValue(motion_setting,null) != null)
            {
                string motion_name = info.GetValue(motion_setting, null).ToString();
                if(!motion_list.Contains(motion_name))
                {
                    // Each miss appends one line, e.g. attack01 holding "foo" absent from
                    // motion_list adds "attack01 is not foo" and a newline.
                    result = string.Format("{0}{1} is not {2}\n", result, name, motion_name);
                }
                
            }
        }
        return result;
    }
}
