/*
 * Static date and time helpers. They check whether a time of day lies in a window that may wrap
 * past midnight, and map a date to a day of the lunar cycle and a moon phase. They also pick the
 * earlier of two optional dates, list month names, and format offer countdowns as a localized day
 * count or as hours, minutes and seconds.
 */
using System;
using System.Linq;
using Utilities.SingletonPattern;
using ZalviZo;

/// <summary>
/// Various utility methods for dealing with dates, times, and time offsets.
/// </summary>
public static class TimeUtils
{
    /// <summary>
    /// Whether time falls between two given times
    /// </summary>
    public static bool IsTimeBetweenTwoTimes(DateTime timeToCheck, TimeSpan start, TimeSpan end)
    {
        return IsTimeBetweenTwoTimes(timeToCheck.TimeOfDay, start, end);
    }

    /// <summary>
    /// Whether time falls between two given times,
    /// </summary>
    /// <param name="start">Start Time</param>
    /// <param name="end">End Time</param>
    /// <returns>True if timeToCheck is between the dates, events on boundaries will return true</returns>
    public static bool IsTimeBetweenTwoTimes(TimeSpan timeToCheck, TimeSpan start, TimeSpan end)
    {
        // For a window of 22:00 to 02:00, 23:00 is inside because it is not strictly between 02:00
        // and 22:00, while 12:00 is outside. Equal start and end take the wrapping branch and
        // accept every time.
        if (start < end)
        {
            return start <= timeToCheck && timeToCheck <= end;
        }

        // The range loops back through midnight
        return !(end < timeToCheck && timeToCheck < start);
    }

    #region Moon Phases

    public static MoonPhases GetMoonPhaseForDate(DateTime dateToCheck)
    {
        // The cycle's days run from 1 upward; counted here from 0, day 0 is new, 1 to 5 waxing
        // crescent, 6 to 7 first quarter, 8 to 14 waxing gibbous, 15 to 16 full, 17 to 22 waning
        // gibbous, 23 last quarter, and later days waning crescent.
        int dayOfCycle = GetDayOfLunarCycleForDate(dateToCheck) - 1;

        // Convert to moon phase
        if (dayOfCycle == 0)
        {
            return MoonPhases.New;
        }
        else if (dayOfCycle < 6)
        {
            return MoonPhases.WaxingCrescent;
        }
        else if (dayOfCycle < 8)
        {
            return MoonPhases.FirstQuarter;
        }
        else if (dayOfCycle < 15)
        {
            return MoonPhases.WaxingGibbous;
        }
        else if (dayOfCycle < 17)
        {
            return MoonPhases.Full;
        }
        else if (dayOfCycle < 23)
        {
            return MoonPhases.WaningGibbous;
        }
        else if (dayOfCycle < 24)
        {
            return MoonPhases.LastQuarter;
        }

        return MoonPhases.WaningCrescent;
    }

    public static int GetDayOfLunarCycleForDate(DateTime dateToCheck)
    {
        // We don't need UTC, this will just introduce problems.
        DateTime refDate = new DateTime(1970, 01, 7);

        float lunarCycleLength = 29.53059f * 24 * 60 * 60; // In seconds
        float day = 24 * 60 * 60; //In seconds

        // For a date 40 days after the reference, the modulo leaves 40 - 29.53 = 10.47 days, which
        // floors to 10 and is returned as day 11.
        float secondsToCheck = (float)(dateToCheck - refDate).TotalSeconds;
        float diff = (secondsToCheck % lunarCycleLength);
        return (int)UnityEngine.Mathf.Floor(diff / day) + 1;
    }
    #endregion

    #region DateTime

    public static DateTime? GetLowestValueOfTwoNullableDateTimes(DateTime? dateTime1, DateTime? dateTime2)
    {
        DateTime? finalDate = null;
        if (dateTime1 != null && dateTime2 != null)
        {
            // A null argument is ignored, two nulls give null, and for equal dates the second is
            // returned.
            finalDate = (dateTime1 < dateTime2) ? dateTime1 : dateTime2;
        }
        else if (dateTime1 != null)
        {
            finalDate = dateTime1;
        }
        else if (dateTime2 != null)
        {
            finalDate = dateTime2;
        }
        return finalDate;
    }

    public static string[] GetMonthNamesAsArray()
    {
        string[] names = new string[12];

        DateTime monthDate = new DateTime(2015, 1, 1);

        for(int i = 0;i < 12; i++)
        {
            monthDate = new DateTime(2015, i + 1, 1);
            // MMMM gives the full month name in the current culture; the fixed year only supplies
            // a valid date.
            names[i] = monthDate.ToString("MMMM");
        }

        return names;
    }

    public static string GetFormattedTimeStringForOffers(TimeSpan span, int hoursCutOff, bool includeRemaining)
    {
        // Cut off the hours cut off at a day or more
        hoursCutOff = UnityEngine.Mathf.Max(hoursCutOff, 24);
        // The cut-off is at least 24 hours. With a cut-off of 24, 50 hours gives the plural days
        // text with 2 and 30 hours gives the singular text with 1. Twenty hours, 5 minutes and 7
        // seconds falls through to 20:05:07.
        int totalHours = (int)span.TotalHours;
        int totalDays = (int)span.TotalDays;
        if (totalHours > hoursCutOff)
        {
            if (includeRemaining)
            {
                if (totalDays > 1)
                {
                    return string.Format(SingletonManager.Get<LanguageProvider>().GetNamedTextImmediate("days_plural"), totalDays);
                }
                else if (totalDays > 0)
                {
                    return string.Format(SingletonManager.Get<LanguageProvider>().GetNamedTextImmediate("day_singular"), totalDays);
                }
            }
            else
            {
                if (totalDays > 1)
                {
                    return string.Format(SingletonManager.Get<LanguageProvider>().GetNamedTextImmediate("days_plural_no_remaining"), totalDays);
                }
                else if (totalDays > 0)
                {
                    return string.Format(SingletonManager.Get<LanguageProvider>().GetNamedTextImmediate("day_singular_no_remaining"), totalDays);
                }
            }

        }
        // Hours here are total hours, so days are not split out; with a cut-off of 100, 76 hours
        // shows as 76:00:00.
        return (int)span.TotalHours + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
    }

    #endregion
}
