using System;
using System.IO;
using System.Linq;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>The battle's rules: the turns, a hit's damage, the wave change.</summary>
public class BattleTests : GameTest
{
	class Telop : IActionTelop { public string played; public void Play(string name) { played = name; } }

	/// <summary>A turn change flips Player and Enemy after its telop; the action given runs at the next change; past the last turn nothing changes.</summary>
	[Fact]
	public void TurnsAlternateAndEachActionRunsAtTheNextChange()
	{
		EngineHost.Reset();
		BattleTurnController turns = null;
		EngineHost.OnMainThread(() => { turns = new GameObject("turns").AddComponent<BattleTurnController>(); turns.SetTurnMax(2); });
		var telop = new Telop();
		int first = 0, second = 0;
		EngineHost.OnMainThread(() => turns.Next(turns, telop, () => first++));
		EngineHost.RunFrames(30);
		Assert.Equal(BattleTurnController.Turn.Enemy, turns.turn_state_current);
		Assert.Equal("Player", telop.played);
		Assert.Equal(0, first);
		EngineHost.OnMainThread(() => turns.Next(turns, telop, () => second++));
		EngineHost.RunFrames(30);
		Assert.Equal(BattleTurnController.Turn.Player, turns.turn_state_current);
		Assert.Equal(1, first);
		Assert.Equal(0, second);
		EngineHost.OnMainThread(() => turns.Next(turns, telop, () => { }));
		EngineHost.RunFrames(30);
		Assert.Equal(BattleTurnController.Turn.Player, turns.turn_state_current);
		Assert.Equal(2, turns.turn_number_current);
	}

	/// <summary>
	/// In the tutorial's battle: a hit takes a tenth of the attack less the defence, shared over the
	/// unit type's hits, at least 1 (the tutorial's boss has 200 more defence); past the lock-on lesson, the first
	/// wave's last enemy brings the next wave, whose enemies come in; the last wave's clears the quest.
	/// </summary>
	[Fact]
	public void AHitsDamageAndTheWaveChange()
	{
		FirstScene.Build(server.Start(0), data);
		// A new player: the account that an earlier test left in the process-wide save cache goes.
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BootFrame>.getInstance() != null && LocationEntityBase<BootFrame>.getInstance().IsLocationReady, 600));
		EngineHost.OnMainThread(() => Account.DeleteAll());
		StartTests.TapTheTitle();
		StartTests.Agree();
		// The tutorial's first scene, and the same before its quest.
		StartTests.SkipTheScene();
		StartTests.SkipTheScene();
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<QuestMainMenu>.getInstance() != null && LocationEntityBase<QuestMainMenu>.getInstance().isBattle, 2400), LocationEntityBase<BackGroundFrame>.getInstance().state.ToString());
		GameObject player = FieldInterface.TargetPlayer, enemy = ObjectEnemy.GetCharacters().First();
		var core = ObjectCharacterTemp.GetTemp<CharacterCore>(player);
		int attack = core.GaugeController.element.st_offence.Param, defence = ObjectCharacterTemp.GetTemp<CharacterCore>(enemy).GaugeController.element.st_defence.Param;
		Assert.Equal(Mathf.CeilToInt((attack / 10f - defence) / BattleDefine.GetUnitTypeAtkNum(core.UnitType) - BattleDefine._damage_ceil_under_limit), MathStatus.getDamage(player, enemy));
		Assert.Equal(1, StepLoaderController.instance.dataclass.current);
		Assert.False(APEvent_QuestMainMenu.CheckClearStates(ObjectCharacterTemp.GetTemp<CharacterCore>(enemy)));

		StartTests.TheLockOnLesson();
		Assert.True(EngineHost.RunUntil(() => StepLoaderController.instance.dataclass.current == 2 && ObjectEnemy.GetCharacters() != null, 900));
		Assert.Equal(2, ObjectEnemy.GetCharacters().Length);
		Assert.All(ObjectEnemy.GetCharacters(), e => Assert.EndsWith("wave.2", e.name));
		Assert.True(EngineHost.RunUntil(() => EngineHost.FindPath("PlayerGuide/GuideRoot/page_0") != null, 900));
		FirstScene.Tap("PlayerGuide/Touch");
		Assert.True(EngineHost.RunUntil(() => StepLoaderController.instance.dataclass.current == 3 && ObjectEnemy.GetCharacters() != null, 900));
		var boss = ObjectCharacterTemp.GetTemp<CharacterCore>(ObjectEnemy.GetCharacters().Single());
		Assert.True(boss.IsBoss);
		Assert.Equal(10 + 200, boss.GaugeController.element.st_defence.Param);
		Assert.False(APEvent_QuestMainMenu.CheckWaveClearStates(boss));
		Assert.True(APEvent_QuestMainMenu.CheckClearStates(boss));
		Assert.True(EngineHost.RunUntil(() => LocationEntityBase<BackGroundFrame>.getInstance().getAdditionStateInstance<LLState_QuestResult>() != null, 900));
	}
}
