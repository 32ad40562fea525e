/*
 * Plays sound effects and character voices through AudioManager2, choosing the clip source from a
 * Call key, an optional character and a loop flag. The string overload of play turns its argument
 * into a Call and forwards to the Call overload. That overload returns early unless the key is
 * listed in the developer AudioClilpSettingDefine, and it may skip a key by a random roll.
 * AudioClipsetting rows themselves only hold clip name, bundle, type and character strings.
 */
using System;




using System.Collections.Generic;

using LitJson;



public class LoadJsons_AudioClipsetting : ILoadJsonUserDefault<AudioClipsetting>

{

}



[System.Serializable]

public class AudioClipsetting : ISetting

{

    /// <summary>

    /// SEの競合を起こさないために各SEごとのパーセントを設定できる

    /// </summary>

    static Dictionary<AudioClipsetting.Call, int> no_voice_parcents= new Dictionary<Call, int>()
    {
        { 
			Call.change_player,50
		},
    };



    public string name;

    public string assetbundle;

    public string type;

    public string character;



    /// <summary>
    /// The numeric value of each member matters: the string overload parses numbers into members,
    /// and the voice path passes (int)keyname to getVoiceClipname, so inserting a member shifts
    /// every later value.
    /// </summary>
    public enum Call
    {
        /// <summary>

        /// SE無し

        /// </summary>

        none,
        /// <summary>

        /// バトル開始時

        /// </summary>
        battle_start,
        /// <summary>

        /// 味方同士の距離が近い

        /// </summary>

        coopration,
        /// <summary>

        /// プレイヤー交代

        /// </summary>

        change_player,
        /// <summary>

        /// 壁にぶつかった

        /// </summary>

        hit_wall,
        /// <summary>

        /// スリング時

        /// </summary>

        sling_voice,
        /// <summary>

        /// 攻撃がモンスタにヒット
        /// 一度拡大される毎に発声
        /// </summary>

        hit_impact,

        /// <summary>

        /// 10コンボ時

        /// </summary>

        chain_voice,

        /// <summary>

        /// メニューコンボ

        /// </summary>

        meny_chain_voice,

        /// <summary>

        /// 20コンボ時

        /// </summary>

        max_chain_voice,

        /// <summary>

        /// ボスのゲージを割る

        /// </summary>

        break_boss,
        /// <summary>

        /// キャラクターがダメージを受けた

        /// </summary>
        on_damage,
        /// <summary>

        /// キャラクターが死んだ

        /// </summary>

        on_death,

        /// <summary>

        /// スキル発動

        /// </summary>

        on_skill,
        /// <summary>

        /// アルティメットスキル発動

        /// </summary>

        on_special_skill,
        /// <summary>

        /// 필무기 발동

        /// </summary>

        on_finishmove,

        /// <summary>

        /// ノーマルクリア

        /// </summary>

        game_clear,

        /// <summary>

        /// チャレンジクリア

        /// </summary>

        challenge_clear,

        /// <summary>

        /// ゲームオーバー

        /// </summary>

        game_over,

        nextwave,

        /// <summary>

        /// 協力スキルを発動

        /// </summary>

        on_comboskill

    }



    public enum CallSE
    {
        se_Combo1,
        se_Combo2,
        se_Combo3,
        se_Cure,
        se_SkillStart,
        se_Hit1,
        se_FinishAttack,
        se_Flick,
        se_Shot,
        se_Continue,
        se_PowerUp,
        se_PowerDown,
        se_SkillChargeMax,
        se_Warning,
        se_StageStart,
        se_Accept,
        se_Cancel,
        se_Window,
        se_SkillSlash,
        se_GashaResult1,
        se_GashaResult2,
        se_ItemGet,
        se_SkillElec,
        se_StageClear,
        se_LevelUp,
        se_LogInBonus,
        se_LogInStamp,
        se_MixEvo,
        se_MixExp1,
        se_MixExp2,
        se_MixLevelUp,
        se_MixSuccess,
        se_WaveStart,
    }



    /// <summary>
    /// Members carry the explicit values 5, 7 and 10, so casting them to int gives those numbers
    /// and not 0 to 2.
    /// </summary>
    public enum BattleChainStep
    {

        normal=5,

        meny=7,

        max=10,


    }



    /// <summary>
    /// A numeric string selects the Call with that value, and the name is then dropped so that the
    /// voice is chosen by key; for example "3" gives change_player. Any non-numeric string becomes
    /// Call.none and is kept as the clip name.
    /// </summary>
    public static void play(string clipname,CharacterCore core=null,bool isLoop=false)
    {

        Call key;

        int number;

        if(!int.TryParse(clipname,out number)){

            key = Call.none;

        }else{

            key = (Call)Enum.Parse(typeof(Call),clipname);
        }

        // Clearing the name keeps the name-prefix branch of the Call overload from matching.
        if(!key.Equals(Call.none))clipname=null;

        play(key,core,isLoop,clipname);

    }



    public static void play(Call keyname,CharacterCore core=null,bool isLoop=false,string clipname=null)
    {
        // Every call stops here unless its key is in the developer entry list. This includes
        // Call.none, so a plain clip name is played only if none is listed.
        if (!DevelopPlayerSettings.instance.audioClilpSettingDefine.Contains(keyname))
        {
            return;
        }

        if (AudioManager2.Instance == null) return;
        // Range(0,100) returns 0 to 99, and the sound is skipped when the stored percent is at
        // least the roll. For example, change_player at 50 is skipped for rolls 0 to 50, which is
        // 51 times in 100.
        if( no_voice_parcents.ContainsKey( keyname ) )
        {
            int r = UnityEngine.Random.Range( 0, 100 );

            if( no_voice_parcents[ keyname ] >= r )
            {

                Debug.Log( "dont play voice @{0}... {1} >= {2}", keyname, no_voice_parcents[ keyname ], r );

                return;

            }
        }

        //キャラクターの情報があればそれ等をもとに再生
        if(core!=null && !string.IsNullOrEmpty(clipname) && clipname.StartsWith(core.character_setting.getCharacterNameHead(3)))
        {

            // A clip whose name starts with the character's name head is taken from that
            // character's voice bundle but played as an SE.
            AudioManager2.Instance.ReqSE(clipname, core.character_setting.assetbundle_voice);

            	

        }
        	
        else if(core!=null && !keyname.Equals(Call.none))
        {

            // Otherwise, a keyed call with a character plays that character's voice for the key on
            // its game object. Because of the branch order, a name match wins over the key.
            AudioManager2.Instance.ReqVoice(core.character_setting.getVoiceClipname((int)keyname),core.character_setting.assetbundle_voice,core.gameObject);
            
        }
        else if(isLoop){

            // Without a character, or with Call.none, the clip comes from the shared SE bundle,
            // either looped or played once.
            AudioManager2.Instance.ReqSELoop(clipname, LoaderSetting.sound_asset_se);

		}else{
            AudioManager2.Instance.ReqSE(clipname, LoaderSetting.sound_asset_se);
        }

    }

    public static void stopSeLoop()
    {

        if (AudioManager2.Instance == null) return;

        AudioManager2.Instance.StopSELoop();

    }
}



[System.Serializable]

public class AudioClilpSettingDefine

{

    public List<AudioClipsetting.Call> se_entry;

    /// <summary>
    /// Scans se_entry in order, and a null list counts as empty and returns false.
    /// </summary>
    public bool Contains(AudioClipsetting.Call keyname)

    {

        if (se_entry == null) return false;

        foreach (var i in se_entry)

        {

            if (i == keyname) return true;

        }

        return false;

    }

}
