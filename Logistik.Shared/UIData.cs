/*
 * Keeps the date range the UI works with in one static slot. DateInterval is null until assigned.
 * A new DateIntervalModel starts with both ends at today, so it is a one-day range.
 */
using System;

namespace Logistik.Shared
{
    public static class UIData
    {
        public static DateIntervalModel DateInterval { get; set; }
    }

    public class DateIntervalModel
    {
        /// <summary>
        /// DateTime.Today has a zero time part, so both ends fall at midnight.
        /// </summary>
        public DateIntervalModel()
        {
            DateFrom = DateTime.Today;
            DateTo = DateTime.Today;
        }

        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}
