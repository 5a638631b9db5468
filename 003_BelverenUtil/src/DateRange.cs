/*
 * Value type pairing a start and an end Date. Two ranges are equal when both ends are equal, and
 * the tests check whether a date or another range lies inside this one or touches it, counting the
 * end dates as included.
 */
using System;

namespace Belveren.Util
{
    [Serializable]
    public struct DateRange
    {
        private Date startDate;
        private Date endDate;

        public DateRange(Date startDate, Date endDate)
        {
            this.startDate = startDate;
            this.endDate = endDate;
        }

        public Date StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }
        public Date EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        public override int GetHashCode()
        {
            return StartDate.GetHashCode() ^ EndDate.GetHashCode();
        }

        /// <summary>
        /// The exact type check makes null, or any boxed value that is not a DateRange, return
        /// false before either cast runs.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null
                && obj.GetType().Equals(typeof(DateRange)) 
                && StartDate.Equals(((DateRange)obj).StartDate)
                && EndDate.Equals(((DateRange)obj).EndDate);
        }

        /// <summary>
        /// Both ends count as inside, so a date equal to startDate or endDate is contained.
        /// </summary>
        public bool IsContaining(Date date)
        {
            return startDate <= date && endDate >= date;
        }
        public bool IsContaining(DateRange range)
        {
            return startDate <= range.StartDate && endDate >= range.EndDate;
        }

        /// <summary>
        /// The ends count as included, so two ranges that share only one boundary date still
        /// overlap.
        /// </summary>
        public bool IsOverlapping(DateRange range)
        {
            return startDate <= range.EndDate && endDate >= range.StartDate;
        }
    }
}
