/*
 * Holds label display settings loaded by the default loader, all stored as strings: movement,
 * scale, base offset and random position, each with a _far counterpart, plus extra damage text for
 * player and enemy.
 */
using LitJson;



public class LoadJsons_Labelingsetting:ILoadJsonUserDefault<Labelingsetting>

{

}



[System.Serializable]

public class Labelingsetting:ISetting

{
	public string bounces{get;set;}

	public string movetime{get;set;}

	public string from_position{get;set;}

	public string to_position{get;set;}

	public string label_string{get;set;}

	public string label_scale{get;set;}

	public string offset_position_base{get;set;}

	public string rand_position{get;set;}

	public string from_position_far{get;set;}

	public string to_position_far{get;set;}

	public string label_scale_far{get;set;}

	public string offset_position_base_far{get;set;}

	public string rand_position_far{get;set;}





	public string add_damage_string_forplayer{get;set;}

	public string add_damage_string_forenemy{get;set;}



}
