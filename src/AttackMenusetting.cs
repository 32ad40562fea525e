/*
 * Loads attack-menu rows and turns their string and double fields into typed Unity values.
 * AttackMenusetting is the raw row the default JSON loader fills, and AttackMenusetting_Getter
 * reads rows through the inherited table lookup. Most getter fields are filled by initializers
 * from the row named "common", and only the tween values come from the row named by the
 * constructor argument. A "common" row must be loaded before any getter is created, because every
 * initializer reads from it.
 */
using UnityEngine;

using LitJson;

public class LoadJsons_AttackMenusetting : ILoadJsonUserDefault<AttackMenusetting>

{

    /// <summary>
    /// Returns the base name unchanged, so this loader calls the same API as the default loader.
    /// </summary>
    public override string getApiName()

    {

        return base.getApiName();

    }

}



/// <summary>
/// Row fields stay raw: vectors and tween names are strings and times are doubles, and only the
/// getter converts them.
/// </summary>
[System.Serializable]

public class AttackMenusetting : ISetting

{

	public double menu_duration{ get;set;}

	public string menu_tween{ get;set;}

	public string hidden_position{ get;set;}

	public bool ispos{ get;set;}



	public bool isalpha{ get;set;}



	public bool isscale{ get;set;}



	public string infomation_format{ get;set;}



	public string infomation_label_name{ get;set;}



	public int lineWidth{ get;set;}



	public int lineHeight{ get;set;}



	public int maxLineCount{ get;set;}



	public string player_health_gauge_offset{ get;set;}



	public string player_health_gauge_scale{ get;set;}



	public string enemy_health_gauge_offset{ get;set;}



	public string enemy_health_gauge_scale{ get;set;}



	public int battle_time{ get;set;}

	

	public string info_objectname{ get;set;}



	public string character_texture_name{ get;set;}





	public string cursol_offset{ get;set; }

	

	public string cursol_name_information{ get;set; }

	

	public string cursol_name_vertex{ get;set; }



	public double tween_check_interval{ get;set; }

	public double tween_movetime{ get;set; }

	public double tween_start_waittime{ get;set; }

	public double tween_start_interval{ get;set; }

	public double tween_from_alpha{ get;set; }

	public string tween_from_position{ get;set; }

	public string tween_from_scale{ get;set; }

	public string tween_type{ get;set; }

	public string tween_type_scale{ get;set; }

}



public class AttackMenusetting_Getter:ISettingGetter<AttackMenusetting>

{

    private static readonly string default_style = string.Empty;

    private string mystyle;

	private AttackMenusetting data;



	/// <summary>
	/// Looks the "common" row up again on every read, so each field initializer below does its own
	/// lookup.
	/// </summary>
	public static AttackMenusetting common{

		get{return table("common");}

	}

	


	/// <summary>
	/// Initializers run before the constructor body, so these values come from "common" whatever
	/// style is passed, and a style row cannot override them.
	/// </summary>
	public string style=common.index;

	/// <summary>
	/// The double is converted to text first, and ParseFloat then turns that text into the float.
	/// </summary>
	public float menu_duration=ILoadJsonsUserConverter.ParseFloat(common.menu_duration.ToString());

	public UITweener.Method menu_tween=ILoadJsonsUserConverter.ParseTweener(common.menu_tween);

	public Vector3 hidden_position=ILoadJsonsUserConverter.ParseVector3(common.hidden_position);

	public bool ispos=common.ispos;

	public bool isalpha=common.isalpha;

	public bool isscale=common.isscale;

	public string infomation_format=common.infomation_format;

	public string infomation_label_name=common.infomation_label_name;

	public int lineWidth=common.lineWidth;

	public int lineHeight=common.lineHeight;

	public int maxLineCount=common.maxLineCount;

	public int battle_time=common.battle_time;

	public Vector3 player_health_gauge_offset=ILoadJsonsUserConverter.ParseVector3(common.player_health_gauge_offset);

	public Vector3 player_health_gauge_scale=ILoadJsonsUserConverter.ParseVector3(common.player_health_gauge_scale);

	public Vector3 enemy_health_gauge_offset=ILoadJsonsUserConverter.ParseVector3(common.enemy_health_gauge_offset);

	public Vector3 enemy_health_gauge_scale=ILoadJsonsUserConverter.ParseVector3(common.enemy_health_gauge_scale);

	public string info_objectname=common.info_objectname;

	public string character_texture_name=common.character_texture_name;

	public Vector3 cursol_offset=ILoadJsonsUserConverter.ParseVector3(common.cursol_offset);

	public string cursol_name_information=common.cursol_name_information;

	public string cursol_name_vertex=common.cursol_name_vertex;

    
	/// <summary>
	/// The tween properties have no initializer, so they keep their defaults (0, Vector3.zero, the
	/// enum's zero value) unless the constructor finds the requested style row.
	/// </summary>
	public float tween_check_interval{get;set;}



	public float tween_movetime{ get;set; }

	

	public float tween_start_waittime{ get;set; }

	

	public float tween_start_interval{ get;set; }

	

	public float tween_from_alpha{ get;set; }

	

	public Vector3 tween_from_position{ get;set; }

	

	public Vector3 tween_from_scale{ get;set; }

	

	public iTween.EaseType tween_type{ get;set; }

	

	public iTween.EaseType tween_type_scale{ get;set; }



	/// <summary>
	/// A null name, or a name with no loaded row, leaves data null and every tween property at its
	/// default without an error.
	/// </summary>
	public AttackMenusetting_Getter(string n)

    {

        mystyle = n;

        if (mystyle != null && table(mystyle) != null)

        {

            data = table(mystyle);

            // Only these nine values come from the style row, and ParseTweeneri maps the ease
            // strings to iTween.EaseType rather than UITweener.Method.
            tween_check_interval = ILoadJsonsUserConverter.ParseFloat(data.tween_check_interval);

            tween_movetime = ILoadJsonsUserConverter.ParseFloat(data.tween_movetime);

            tween_start_waittime = ILoadJsonsUserConverter.ParseFloat(data.tween_start_waittime);

            tween_start_interval = ILoadJsonsUserConverter.ParseFloat(data.tween_start_interval);

            tween_from_alpha = ILoadJsonsUserConverter.ParseFloat(data.tween_from_alpha);

            tween_from_position = ILoadJsonsUserConverter.ParseVector3(data.tween_from_position);

            tween_from_scale = ILoadJsonsUserConverter.ParseVector3(data.tween_from_scale);

            tween_type = ILoadJsonsUserConverter.ParseTweeneri(data.tween_type);

            tween_type_scale = ILoadJsonsUserConverter.ParseTweeneri(data.tween_type_scale);

        }

    }



}
