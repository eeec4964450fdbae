/*
 * Counts consecutive local calendar days of play in saved data. It records midnight of the last
 * counted day as ticks, and Start and RefreshNow compare that with today. The static methods take
 * the current time as a parameter, so callers can pass any moment.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ConsecutiveDaysOfPlayData
{
    public long lastDayStartTime;
    public int daysInRow;
}

public class ConsecutiveDaysOfPlayController: MonoBehaviour
{
    [SerializeField] private SavedDataController savedDataController;

    [SerializeField] public UnityEvent onConsecutivesDaysUpdated;

    public void Start()
    {
        var data = savedDataController.SavedData.consecutiveDays;
        InitData(DateTime.Now, data);
        RefreshNow();
    }

    public void RefreshNow()
    {
        if(RefreshData(DateTime.Now, savedDataController.SavedData.consecutiveDays))
        {
            savedDataController.SaveData();
            onConsecutivesDaysUpdated.Invoke();
        }
    }

    public int GetCurrentDaysInRow()
    {
        return savedDataController.SavedData.consecutiveDays.daysInRow;
    }

    public static void InitData(
        DateTime now, 
        ConsecutiveDaysOfPlayData data)
    {
        // Only first run, with no saved day, starts the streak at 1.
        if(data.lastDayStartTime == 0)
        {
            data.lastDayStartTime = GetDayStartTime(now).Ticks;
            data.daysInRow = 1;
        }
    }

    public static bool RefreshData(
        DateTime now, 
        ConsecutiveDaysOfPlayData data)
    {
        var nowDayStartTime = GetDayStartTime(now);
        var previousDayStartTime = new DateTime(data.lastDayStartTime);
        var diff = nowDayStartTime - previousDayStartTime;

        // Both values are local midnights, so the difference is a whole number of days. Same day
        // means nothing changes.
        if (diff.TotalMilliseconds >= 0 && diff.TotalDays < 1)
        {
            return false; // no change
        }

        // Exactly the next day extends the streak.
        if (diff.TotalDays >= 1 && diff.TotalDays < 2)
        {
            data.lastDayStartTime = nowDayStartTime.Ticks;
            data.daysInRow += 1;
            return true;
        }

        // A gap of two or more days, or a clock that moved backwards, restarts the streak at 1;
        // from Monday to Wednesday the count resets to 1.
        data.lastDayStartTime = nowDayStartTime.Ticks;
        data.daysInRow = 1;
        return true;
    }

    private static DateTime GetDayStartTime(DateTime now)
    {
        return new DateTime(now.Year, now.Month, now.Day);
    }
}
