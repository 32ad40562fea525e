/*
 * Plays the effect shown when a monster is strengthened with material monsters. On awake it
 * collects up to material_max child icon slots as MaterialCard entries. SetMonster fills those
 * slots with the owned monsters whose ids are passed and hides the rest. Play shows the object and
 * starts playback. Each update watches the Animator until its base layer reaches the end state,
 * then tells the receiver to go to the result and hides itself, so SetReceiver must be called
 * before then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonsterStrengtheningDrama : UIControllBase {
	private UISprite card_sprite;
	private Animator animator;
	private MonsterStrengthening strengtheningRoot;

	[System.Serializable]
	public class MaterialCard {
		public GameObject root;
		public UISprite card_base;
		public UISprite card_frame;
	}
	public List<MaterialCard> materialCards = new List<MaterialCard>();

	public int material_max { get { return MonsterStrengthening.material_max; } }
	protected MstDefines mstDefines { get { return MstDefinesGetter.GetCommon(); } }

	//	演出表示ON/OFF
	public void SetView (bool flag) {
		NGUITools.SetActive(gameObject, flag);
	}

	//	演出クラスに受取先情報を渡す
	public void SetReceiver (MonsterStrengthening root) {
		strengtheningRoot = root;
	}

	public void SetMonster (int base_id, int[] material_ids) {
		IEnumerable<MonsterJoin> list = MonsterManager.JoinOfHaving().Where(c => {
			return c.trn != null;
		});
		
		int i = 0;
		while (i < material_ids.Length) {
			if (i < materialCards.Count) {
				// Single throws unless exactly one owned monster with a record has this id, so
				// every passed id must match one.
				MonsterJoin monster = list.Single(c => c.trn.id == material_ids[i]);
				NGUITools.SetActive(materialCards[i].root, true);
				if (materialCards[i].card_base != null) {
					materialCards[i].card_base.atlas = SystemBase<IconResManager>.Instance.GetChrAtlas(monster.mst.icon_name, monster.mst.rare);
					materialCards[i].card_base.spriteName = monster.mst.icon_name;
				}
				if (materialCards[i].card_frame != null && mstDefines.attribute_sprite.ContainsKey(monster.mst.attribute)) {
					materialCards[i].card_frame.spriteName = mstDefines.attribute_sprite[monster.mst.attribute];
				}
			}
			i++;
		}
		// Here i equals material_ids.Length, so with 2 ids and 5 cards, cards 2 to 4 are hidden;
		// with as many ids as cards or more, none are.
		for (int j = i; j < materialCards.Count; j++) {
			NGUITools.SetActive(materialCards[j].root, false);
		}
	}

	//	演出再生
	public void Play () {
		SetView(true);
		if (animation != null) {
			animation.Play();
		}
	}

	protected override void awakeControll () {
		card_sprite = this.getWidget<UISprite>("card_sprite");
		{
			Transform trans;
			for (int i = 0; i < material_max; i++) {
				// Slot names start at 01, so i = 0 looks for UI_parts_Icon_01; missing slots are
				// skipped, so later cards move down to fill the list indexes.
				trans = transform.Find(string.Format("UI_parts_Icon_{0:00}", i + 1));
				if (trans != null) {
					MaterialCard material = new MaterialCard();
					material.root = trans.gameObject;
					material.card_base = this.findMonoBehaviour<UISprite>(trans.gameObject, "card_base");
					material.card_frame = this.findMonoBehaviour<UISprite>(trans.gameObject, "card_frame");
					materialCards.Add(material);
				}
			}
		}
		animator = GetComponent<Animator>();
	}

	protected override void startControll () {
	}

	protected override void updateControll () {
		if (animator != null) {
			// This check runs every frame, and the notice is sent once the current state of layer
			// 0 is the one named end.
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.end")) {
				//		終了通知
				strengtheningRoot.SendMessage("GoToResult");
				//			表示OFF
				SetView(false);
			}
		}
	}
	protected override void destroyControll () {
	}
}
