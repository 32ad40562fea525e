using UnityEngine;

/// <summary>
/// The materials screen: one row for each evolution material the user holds (its name and count),
/// made from the "item" template under the "grid" child each time the screen is shown.
/// </summary>
public class MonsterMaterial : UIControllBase
{
	void OnEnable()
	{
		Transform grid = findTransform("grid");
		Transform item = grid == null ? null : grid.Find("item");
		if (item == null) return;
		foreach (Transform old in grid) {
			if (old != item) Destroy(old.gameObject);
		}
		item.gameObject.SetActive(false);
		foreach (var data in EvolutionMaterialUserDataGetter.GetList()) {
			var row = Instantiate(item.gameObject) as GameObject;
			row.name = string.Format("material_{0:00}", data.evolutionMaterialId);
			SetParent(row, grid);
			row.SetActive(true);
			row.transform.Find("Label_name").GetComponent<UILabel>().text = data.mstdata != null ? data.mstdata.name : string.Empty;
			row.transform.Find("Label_num").GetComponent<UILabel>().text = data.num.ToString();
		}
		grid.GetComponent<UIGrid>().repositionNow = true;
	}
}
