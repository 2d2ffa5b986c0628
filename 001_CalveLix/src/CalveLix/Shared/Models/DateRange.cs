/*
 * Turns a preset Range into a fixed window, computed once in the constructor from the local clock;
 * the setters are private, so a different preset needs a new DateRange.
 */
using System;

namespace CalveLix.Shared.Models
{
    public class DateRange
    {
        public DateRange(Range selected)
        {
            var from = DateTime.Now;
            var to = DateTime.Now;

            switch (selected)
            {                
                case Range.Today:
                    DateFrom = from;
                    DateTo = to;
                    break;
                case Range.Yesterday:
                    from = DateTime.Now.AddDays(-1);
                    to = DateTime.Now.AddDays(-1);
                    break;
                // Last7 and Last30 include today, which is why they step back six and 29 days:
                // called on the 10th, Last7 spans the 4th to the 10th.
                case Range.Last7:
                    from = DateTime.Now.AddDays(-6);
                    to = DateTime.Now;
                    break;
                case Range.Last30:
                    from = DateTime.Now.AddDays(-29);
                    to = DateTime.Now;
                    break;
                // Month starts, and LastMonth's end, fall at midnight; every other value keeps the
                // current time of day.
                case Range.ThisMonth:
                    from = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    to = DateTime.Now;
                    break;
                // Called in January, AddMonths(-1) steps to December of the previous year and
                // DaysInMonth ends the range on day 31; called in a leap year's March, it ends on
                // day 29.
                case Range.LastMonth:
                    var lastMonth = DateTime.Now.AddMonths(-1);
                    from = new DateTime(lastMonth.Year, lastMonth.Month, 1);
                    to = new DateTime(
                        lastMonth.Year, lastMonth.Month, DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month));
                    break;
                // Other and any unlisted value leave both ends at the current time.
                case Range.Other:
                    break;
                default:
                    break;                
            }
            
            RangeSelection = selected;

            DateFrom = from;
            DateTo = to;
        }
        public Range RangeSelection { get; private set; }
        public DateTime DateFrom { get; private set; }
        public DateTime DateTo { get; private set; }
    }
}
