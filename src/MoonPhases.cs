/*
 * The eight phases of the moon, in order, as TimeUtils.GetMoonPhaseForDate gives them.
 */
public enum MoonPhases
{
	New,
	WaxingCrescent,
	FirstQuarter,
	WaxingGibbous,
	Full,
	WaningGibbous,
	LastQuarter,
	WaningCrescent
}
