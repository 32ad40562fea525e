/*
 * Holds the latest instance so the static setCount can push a count into a gauge whose label is
 * this object.
 */
using UnityEngine;

public class EnemyLossCounter : MonoBehaviour {

	static EnemyLossCounter instance;
	
	EnemyLossGauge gauge;
	
	
	void Awake(){
		gauge = new EnemyLossGauge ();
		gauge.labelObject = gameObject;
		instance = this;
	}
	
	public static void setCount(int p){
		instance.gauge.Value = p;
	}
}
