/*
 * Static converters from table text or numbers to engine types, inherited by ISettingGetter.
 * ParseFloat(string) uses float.Parse under the current culture, and the rest defer to
 * MyRefretion.
 */
using UnityEngine;

public class ILoadJsonsUserConverter
{
	public static float ParseFloat(double value){
		return (float)value;
	}
	public static float ParseFloat(string value){
		return float.Parse(value);
	}
	public static UITweener.Method ParseTweener(string value){
		return MyRefretion.convertUITweenerMethod(value);
	}
	public static iTween.EaseType ParseTweeneri(string value){
		return MyRefretion.convertiTweenEaseType(value);
	}
	public static Vector3 ParseVector3(string value){
		return MyRefretion.convertVector3(value);
	}
	public static Color ParseColor(string value){
		return MyRefretion.convertColor(value);
	}
}
