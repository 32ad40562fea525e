/*
 * Spins the viewed character about the down axis by each drag's horizontal delta.
 */
using UnityEngine;

public class CharaRotate : MonoBehaviour {
	public GameObject viewcharacter;

	void OnDrag(Vector2 delta)
	{
		if(viewcharacter)
		{
			Vector2 dir = delta;
			viewcharacter.transform.Rotate( ( dir.x > 0 ) ? Vector3.down : Vector3.down , dir.x );
		}
	}
}
