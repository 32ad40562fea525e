/*
 * Static audio and message-timing settings, filled once by the static constructor before first
 * use; Audios holds one AudioSetting per channel.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyConfigure
{
	static public Dictionary<AudioSetting.Channel, AudioSetting> Audios;
	
	static MyConfigure()
	{
		//音源設定名鑑
		Dictionary<AudioSetting.Channel, AudioSetting> t1 = new Dictionary<AudioSetting.Channel, AudioSetting>();
		// Only the BGM channel loops; SE, JINGLE and VOICE use a default AudioSetting.
		t1.Add(AudioSetting.Channel.BGM, new AudioSetting(){loop=true});
		t1.Add(AudioSetting.Channel.SE, new AudioSetting());
		t1.Add(AudioSetting.Channel.JINGLE, new AudioSetting());
		t1.Add(AudioSetting.Channel.VOICE, new AudioSetting());
		
		Audios = t1;
		
		// Set in the static constructor, so the value applies before any code reads the field.
		interval_seqence_message_time = 0.02f;
	}
	
	static public float interval_seqence_message_time;
}
