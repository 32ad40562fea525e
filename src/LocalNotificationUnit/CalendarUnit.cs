/*
 * Calendar units as distinct powers of two, so they can be combined by bitwise OR.
 */
namespace LocalNotificationUnit
{
	public enum CalendarUnit
	{
		None = 0,
		Era = 2,
		Year = 4,
		Month = 8,
		Day = 16,
		Hour = 32,
		Minute = 64,
		Second = 128,
		Week = 256,
		Weekday = 512,
		WeekdayOrdinal = 1024,
		Quarter = 2048,
	}
}
