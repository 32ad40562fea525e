/*
 * Holds a server timestamp in the JSON shape date, timezone_type and timezone, and parses the date
 * text into a DateTime. It converts times to JST by adding 9 hours when the zone is "UTC". Elapsed
 * and remaining time compare this value with the profile's current time after both are converted.
 */
using System;
using LitJson;

[System.Serializable]
public class MyDateTime
{
    // JST時間差
    public enum E_JST_TIMEZONE_DIFF
    {
        /// <summary>
        /// The enum values double as hour offsets to reach JST.
        /// </summary>
        JST = 0,
        UTC = 9,
    }


    string _date;

    public string date
    {
        get
        {
            return _date;
        }
        set
        {
            _date = value;
            // Every set re-parses the text. DateTime.Parse throws on text it cannot read and
            // interprets the text using the current culture.
            datetime = DateTime.Parse(_date);
        }
    }

    public int timezone_type { get; set; }
    public string timezone { get; set; }


    [System.Xml.Serialization.XmlIgnore]
    public DateTime datetime { get; private set; }



    public MyDateTime()
    {
        // Only datetime is filled here; date and timezone stay null.
        datetime = DateTime.Now;
    }

    public MyDateTime(JsonData v)
    {
        date = (string)v["date"];
        timezone_type = (int)v["timezone_type"];
        timezone = (string)v["timezone"];
    }

    public override string ToString()
    {
        return string.Format("date={0},timezone_type={1},timezone={2}",
            date, timezone_type, timezone);
    }

    /// <summary>
    /// 経過時間
    /// </summary>
    public TimeSpan elapsedTime
    {
        get
        {
            DateTime nowTime = GetJstTime(ParameterUserProfile.NowDateTime, ParameterUserProfile.NowDateTimeZone);

            // Both times are converted to JST first. The result is positive once this time has
            // passed.
            return nowTime - GetJstTime();
        }
    }

    /// <summary>
    /// 残り時間
    /// </summary>
    public TimeSpan remainTime
    {
        get
        {
            DateTime nowTime = GetJstTime(ParameterUserProfile.NowDateTime, ParameterUserProfile.NowDateTimeZone);

            return GetJstTime() - nowTime;
        }
    }

    /// <summary>
    /// JST時間を取得
    /// </summary>
    public static DateTime GetJstTime(DateTime date_time, string time_zone)
    {
        float hour_diff = 0;

        // UTCから取得した場合
        if (time_zone.Equals(E_JST_TIMEZONE_DIFF.UTC.ToString()))
        {
            hour_diff = (float)E_JST_TIMEZONE_DIFF.UTC;
        }

        return date_time.AddHours(hour_diff);
    }

    public static DateTime GetJstTime(DateTime date_time)
    {
        // Treats the input as UTC, so it always adds 9 hours.
        return GetJstTime(date_time, E_JST_TIMEZONE_DIFF.UTC.ToString());
    }

    public DateTime GetJstTime()
    {
        return GetJstTime(datetime, timezone);
    }
}
