/*
 * DateTimeData stores date and time parts as separate ints, and subtracting two instances gives
 * per-field absolute differences. TimeMngr formats a DateTime as text ending in UTC and converts
 * it to whole Unix seconds.
 */
using System;

struct DateTimeData
{
    public int iYear, iMonth, iDay;
    public int iHour, iMin, iSec, iMilliSec;

    public void SetDateTime(DateTime dt)
    {
        Initialize(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
    }

    public void SetDateTimeData(DateTimeData dtd)
    {
        Initialize(dtd.iYear, dtd.iMonth, dtd.iDay, dtd.iHour, dtd.iMin, dtd.iSec, dtd.iMilliSec);
    }

    void Initialize(int p_year, int p_month, int p_day, int p_hour, int p_min, int p_sec, int p_millisec)
    {
        iYear = p_year;
        iMonth = p_month;
        iDay = p_day;
        iHour = p_hour;
        iMin = p_min;
        iSec = p_sec;
        iMilliSec = p_millisec;
    }

    public void ResetTime()
    {
        iYear=0;
        iMonth=0;
        iDay=0;
        iHour=0;
        iMin=0;
        iSec=0;
        iMilliSec=0;
    }

    /// <summary>
    /// Each field is subtracted on its own and made non-negative, with no borrowing between fields:
    /// 10:05 minus 09:55 gives hour 1 and minute 50, not 10 minutes.
    /// </summary>
    public static DateTimeData operator -(DateTimeData p_dtd1,DateTimeData p_dtd2)
    {
        DateTimeData dtdNew = new DateTimeData();
        dtdNew.ResetTime();
        dtdNew.iYear=p_dtd1.iYear - p_dtd2.iYear;
        dtdNew.iMonth=p_dtd1.iMonth - p_dtd2.iMonth;
        dtdNew.iDay=p_dtd1.iDay - p_dtd2.iDay;
        dtdNew.iHour=p_dtd1.iHour - p_dtd2.iHour;
        dtdNew.iMin=p_dtd1.iMin - p_dtd2.iMin;
        dtdNew.iSec=p_dtd1.iSec - p_dtd2.iSec;
        dtdNew.iMilliSec = p_dtd1.iMilliSec - p_dtd2.iMilliSec;
        dtdNew.iYear = dtdNew.iYear > 0 ? dtdNew.iYear : -dtdNew.iYear;
        dtdNew.iMonth = dtdNew.iMonth > 0 ? dtdNew.iMonth : -dtdNew.iMonth;
        dtdNew.iDay = dtdNew.iDay > 0 ? dtdNew.iDay : -dtdNew.iDay;
        dtdNew.iHour = dtdNew.iHour > 0 ? dtdNew.iHour : -dtdNew.iHour;
        dtdNew.iMin = dtdNew.iMin > 0 ? dtdNew.iMin : -dtdNew.iMin;
        dtdNew.iSec = dtdNew.iSec > 0 ? dtdNew.iSec : -dtdNew.iSec;
        dtdNew.iMilliSec = dtdNew.iMilliSec > 0 ? dtdNew.iMilliSec : -dtdNew.iMilliSec;

        return dtdNew;
    }

}

public class TimeMngr
{

    public static DateTime GetCurrentDateTime()
    {
        return DateTime.Now;
    }

    public static string ServerTimeFormat(DateTime t)
    {
        DateTimeData dtd = new DateTimeData();
        dtd.SetDateTime(t);

        // Fields are written as given, with no time zone conversion and no milliseconds. Month to
        // second are zero-padded to two digits; the year is not padded.
        return dtd.iYear.ToString() + "-" + dtd.iMonth.ToString("00") + "-" + dtd.iDay.ToString("00") + " " + dtd.iHour.ToString("00") + ":" + dtd.iMin.ToString("00") + ":" + dtd.iSec.ToString("00") + " UTC";

    }

    public static long ToUnixtime(DateTime date)
    {
        // The epoch has an unspecified kind and the subtraction ignores kinds, so a local time
        // counts from local 1970 midnight. Convert.ToInt64 rounds the seconds to the nearest whole
        // number, so 1970-01-01 00:01:30 gives 90.
        DateTime epoch = new DateTime(1970, 1, 1);
        return Convert.ToInt64((date - epoch).TotalSeconds);
    }

}
