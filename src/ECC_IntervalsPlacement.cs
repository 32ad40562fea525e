using System.Linq;
using UnityEngine;

/// <summary>
/// Places the active children in a row at equal intervals, in the order of their positions.
/// </summary>
public class ECC_IntervalsPlacement : MonoBehaviour
{
	public Vector3 interval = new Vector3(100f, 0f, 0f);

	public void SortBasedOnScrollMovement()
	{
		var children = Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i))
			.Where(c => c.gameObject.activeSelf)
			.OrderBy(c => c.localPosition.x).ThenBy(c => -c.localPosition.y).ToList();
		for (int i = 0; i < children.Count; i++) {
			children[i].localPosition = interval * i;
		}
	}
}
