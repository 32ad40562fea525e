/*
 * Steps a level counter and the global QualitySettings.lodBias through ranges that wrap around.
 */
using UnityEngine;

[System.Serializable]
public class ModelLodSetting {
    public int level;
    public float lodBias = 0.94f;
    public float lodBiasInterval = 0.02f;
    public float minlodBias = 0.8f;
    public float maxlodBias = 1.2f;
    public int maxLevel = 2;


    public ModelLodSetting(){

    }

	/// <summary>
	/// プレイヤーLODレベルインクリメント
	/// </summary>
	public int incrementLevel(){ 
		level ++;	
		// With maxLevel 2 the level cycles 0, 1, 2, 0.
		if(level > maxLevel){	
			level = 0;
		}
	
		return level;
	}
	
	/// <summary>
	/// プレイヤーLODモデルバイアスインクリメント
	/// </summary>
	public float incrementLodBias(){
		lodBias -= lodBiasInterval;
		// The bias steps downward and, once below minlodBias, jumps to maxlodBias (1.2), so it
		// cycles from max down to min.
		if(lodBias < minlodBias){
			lodBias = maxlodBias;
		}
		
		setLODBias();
		return lodBias;
	}
	
	/// <summary>
	/// プレイヤーLODモデルバイアス設定
	/// </summary>
	public void setLODBias(){
		QualitySettings.lodBias = lodBias;
	}

}
