/*
 * Gathers end-of-quest statistics for a challenge quest and copies them into a quest-end record.
 * Counters such as deaths and gimmick and storm-gauge use are public fields that other code
 * writes. The peak storm and peak damage are raised only through max_storm and max_damage. Join is
 * the single export step: it copies the stored fields and calls the helper methods. Those helpers
 * pull live values from the current Quest's telegram, the player list, the deck setting and the
 * time-limit system.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ChallengeQuest
{
	public	int	player_death;
	public	int enemy_death;
    [SerializeField]
	public	int _max_storm;
    [SerializeField]
	private int	_max_damage;
	public	int gimmick_broken;
	public	int gimmick_max;
	public	int use_stormgauge;
	public	int use_stormgauge_count;

	/// <summary>
	/// Falls back to a fresh, empty telegram when no Quest instance exists, so the drop, coin and
	/// turn reads below still have an object to read.
	/// </summary>
	private QuestCheckTelegram telegram {
		get {
			if (LocationEntityBase<Quest>.getInstance() == null) {
				return new QuestCheckTelegram();
			}
			return LocationEntityBase<Quest>.getInstance ().questtelegram;
		}
	}
	/// <summary>
	/// Takes the record by ref so the assignments land in the caller's variable; the helpers are
	/// evaluated at call time, so call this once the quest has ended.
	/// </summary>
	public	void			Join(ref LoadJsons_QuestEnd c)	{

        Debug.Log("ChallengeQuest.Join");

		c.max_storm			= _max_storm;
		c.max_damage		= _max_damage;
		c.gimmick_broken		= gimmick_broken;		
		c.gimmick_max		= gimmick_max;
		c.use_stormgauge	= use_stormgauge;
		c.use_stormgauge_count	= use_stormgauge_count;
		c.enemy_death		= enemy_death;
		c.player_death		= player_death;
		c.send_unit_list	= send_unit_list();
		c.send_drop_list	= send_drop_list();
        c.coin_count        = coin_count();

        c.turn_count = turn_count();

        c.send_clear_time   = get_send_clear_time();

        c.is_skill_finish   = is_skill_finish();

        c.attributes = attributes();
        c.rares = rares();
	}
	/// <summary>
	/// Entries are always in bronze, silver, gold order, so the receiver can rely on the position.
	/// </summary>
	public	List<Utility.CryptInt>	send_drop_list() {
		List<Utility.CryptInt> drops = new List<Utility.CryptInt>();
		drops.Add (new Utility.CryptInt(telegram.TreasureBoxList.bronze.Param));
        drops.Add (new Utility.CryptInt(telegram.TreasureBoxList.silver.Param));
        drops.Add (new Utility.CryptInt(telegram.TreasureBoxList.gold.Param));
		return drops;
	}
    public Utility.CryptInt coin_count()
    {
        return telegram.coinCount;
    }

    public int turn_count()
    {
        return telegram.turnCount;
    }

    /// <summary>
    /// Keeps a running peak: with _max_storm at 5, max_storm(3) changes nothing and max_storm(8)
    /// stores 8.
    /// </summary>
    public	void	max_storm(int value)		{
		if (value > _max_storm)
		{	_max_storm = value;	}
	}
	
	/// <summary>
	/// Lists the current hit points of every player, then pads one zero per death counted in the
	/// telegram's ChallengeQuestData; for example, two players alive and one death give three
	/// entries, the last being 0.
	/// </summary>
	public	List<float>	send_unit_list()		{
		List<float> unit_list = (List<float>)ObjectPlayer.GetAllPlayerList ()
			.ToArray ().Select (cc => ObjectCharacterTemp.GetTemp< GaugeController>(cc).GetHitPoint ()).ToList ();
		if (telegram.ChallengeQuestData.player_death > 0) {
			unit_list.AddRange(Enumerable.Repeat<float>(0, telegram.ChallengeQuestData.player_death));
		}
		return unit_list;
	}

    public	void	max_damage(int value)		{
		if ( value > _max_damage )
		{	_max_damage = value;}
	}

	public int GetMaxDamage()
	{ return _max_damage;}

    public	bool	is_skill_finish()		{
        if (LocationEntityBase<Quest>.getInstance().isFinishSuperAttack != null && LocationEntityBase<Quest>.getInstance().isFinishSuperAttack.isFinish)
            return true;

        return false;
    }

    public	List<int>	attributes()		{
		LoadJsons_DeckCharacter dec = (object)ILoadJsonUserDefault<CharacterSetting>.GetInstance() as LoadJsons_DeckCharacter;
		return (List<int>)dec.entry_characters.Select (c=>c.attribute).ToList ();
    }
    public	List<int>	rares()		{
		LoadJsons_DeckCharacter dec = (object)ILoadJsonUserDefault<CharacterSetting>.GetInstance() as LoadJsons_DeckCharacter;
		return (List<int>)dec.entry_characters.Select (c=>c.rare).ToList ();
    }

	/// <summary>
	/// The cast truncates toward zero, so a total_time of 93.8 is sent as 93.
	/// </summary>
	public int	get_send_clear_time()	{

		return (int)(SystemBase<ParameterTimeLimit>.Instance.total_time);

	}

};
