namespace Belveren.Util {
	using System;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// A strongly typed representation of a time of the day. This 
	/// is different than the <see cref="TimeSpan"/> because it can 
	/// not represent slightly negative or greater than 24 hour values.
	/// </summary>
	/// <remarks>
	/// This structure is equivalent to a <see cref="TimeSpan"/> 
	/// where the "Days" part is set to zero.
	/// </remarks>
	[SerializableAttribute]
	[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes",
		Justification = "Additional Equals methods have been manually implemented for the Time structure, because we don't need the base Equals implementation that iterates through the structure members.")]
	public struct Time : IConvertible, IEquatable<Time>, IComparable<Time>, IFormattable, IComparable {
		/// <summary>
		/// Always holds a value from 00:00:00 up to but not including 24:00:00, with no days and
		/// whole seconds only.
		/// </summary>
		private TimeSpan time;

		/// <summary>
		/// Milliseconds and the date part are discarded, for example 18:15:30.750 becomes 18:15:30.
		/// </summary>
		public Time(DateTime value)
			: this(value.Hour, value.Minute, value.Second) {
		}

		public Time(int hour, int minute, int second) {
			if (hour < 0 || hour >= 24 ||
				minute < 0 || minute >= 60 ||
				second < 0 || second >= 60) {
				throw new ArgumentOutOfRangeException("Invalid time value specified");
			}
			this.time = new TimeSpan(hour, minute, second);
		}

		private Time(TimeSpan span) {
			// Remove the days component if its there
			span = new TimeSpan(span.Hours, span.Minutes, span.Seconds);

			// Represent negative time as 24 hours minus the time.
			// For instance, -1 hour = 24 hours - 1 hour. -1 minute = 24 hours - 1 minute.
			if (span < TimeSpan.Zero) {
				// Wraps below zero. For example, 01:00 minus 90 minutes gives -00:30, which
				// becomes 23:30.
				this.time = new TimeSpan(24, 0, 0) + span;
			}
			else {
				this.time = span;
			}
		}

		// Implement the arithmetic, comparison and equality operators to simulate
		// inheritance from System.TimeSpan (which isn't possible because it is sealed)

		public static TimeSpan operator -(Time lhs, Time rhs) {
			// Not wrapped, so it can be negative. For example, 01:00 - 23:00 gives -22:00, not
			// +02:00.
			return lhs.Difference(rhs);
		}
		public static Time operator +(Time time, TimeSpan duration) {
			return time.Add(duration);
		}
		public static Time operator -(Time time, TimeSpan duration) {
			return time.Subtract(duration);
		}
		/// <summary>
		/// Compares the underlying spans, which stay normalized because every constructor path
		/// normalizes them.
		/// </summary>
		public static bool operator ==(Time lhs, Time rhs) {
			return lhs.time == rhs.time;
		}
		public static bool operator !=(Time lhs, Time rhs) {
			return lhs.time != rhs.time;
		}
		public static bool operator <(Time lhs, Time rhs) {
			return lhs.CompareTo(rhs) < 0;
		}
		public static bool operator <=(Time lhs, Time rhs) {
			return lhs.CompareTo(rhs) <= 0;
		}
		public static bool operator >(Time lhs, Time rhs) {
			return lhs.CompareTo(rhs) > 0;
		}
		public static bool operator >=(Time lhs, Time rhs) {
			return lhs.CompareTo(rhs) >= 0;
		}

		public static Time Now {
			get {
				return new Time(DateTime.Now);
			}
		}

		public int Hour {
			get {
				return this.time.Hours;
			}
		}

		public int Minute {
			get {
				return this.time.Minutes;
			}
		}

		public int Second {
			get {
				return this.time.Seconds;
			}
		}

		public override string ToString() {
			return ToString(null, null);
		}

		public override bool Equals(object obj) {
			if (obj is Time) {
				return Equals((Time)obj);
			}
			else if (obj is TimeSpan) {
				// Ideally we wouldn't be comparing Time to TimeSpan, but
				// it's necessary for DateTime.CompareTo to work as expected
				return this.time.Equals((TimeSpan)obj);
			}
			else if (obj is DateTime) {
				// Ideally we wouldn't be comparing Time to DateTime, but
				// it's necessary for DateTime.CompareTo to work as expected
				return this.Equals(new Time((DateTime)obj));
			}
			else {
				return base.Equals(obj);
			}
		}

		/// <summary>
		/// Consistent with Equals(Time), because both compare the same normalized span.
		/// </summary>
		public override int GetHashCode() {
			return this.time.GetHashCode();
		}

		public static Time Parse(string s) {
			Time result;
			if (!TryParse(s, out result)) {
				throw new FormatException();
			}
			return result;
		}

		/// <summary>
		/// Any date in the string is accepted and discarded, and parsing follows the current
		/// culture.
		/// </summary>
		public static bool TryParse(string s, out Time result) {
			DateTime date;
			if (DateTime.TryParse(s, out date)) {
				// Still no way to parse a Time in the Framework w/o a date... use the year 1 day 1
				result = new Time(date);
				return true;
			}
			else {
				// On failure the result is midnight, since default(Time) holds a zero span.
				result = default(Time);
				return false;
			}
		}

		public Time Add(TimeSpan span) {
			return new Time(this.time + span);
		}
		public Time Subtract(TimeSpan span) {
			// Subtraction is addition of the negated span, so it wraps the same way, for example
			// 00:10 - 00:20 gives 23:50.
			return this.Add(-span);
		}
		public TimeSpan Difference(Time t) {
			return this.time - t.time;
		}
		public static explicit operator TimeSpan(Time t) {
			return new TimeSpan(t.time.Hours, t.time.Minutes, t.time.Seconds);
		}

		#region IEquatable<Time> Members

		public bool Equals(Time other) {
			return this.time == other.time;
		}

		#endregion

		#region IConvertible Members

		TypeCode IConvertible.GetTypeCode() {
			return TypeCode.Object;
		}
		bool IConvertible.ToBoolean(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		byte IConvertible.ToByte(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		char IConvertible.ToChar(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		DateTime IConvertible.ToDateTime(IFormatProvider provider) {
			// Uses 1 January of year 1 as the date so that only the time of day carries meaning.
			return new DateTime(1, 1, 1, time.Hours, time.Minutes, time.Seconds);
		}
		decimal IConvertible.ToDecimal(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		double IConvertible.ToDouble(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		short IConvertible.ToInt16(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		int IConvertible.ToInt32(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		long IConvertible.ToInt64(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		sbyte IConvertible.ToSByte(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		float IConvertible.ToSingle(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		string IConvertible.ToString(IFormatProvider provider) {
			return ToString(null, provider);
		}
		object IConvertible.ToType(Type conversionType, IFormatProvider provider) {
			if (conversionType.Equals(typeof(Time))) {
				return this;
			}
			else if (conversionType.Equals(typeof(DateTime))) {
				return new DateTime(1, 1, 1, time.Hours, time.Minutes, time.Seconds);
			}
			else {
				throw new InvalidCastException();
			}
		}
		ushort IConvertible.ToUInt16(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		uint IConvertible.ToUInt32(IFormatProvider provider) {
			throw new InvalidCastException();
		}
		ulong IConvertible.ToUInt64(IFormatProvider provider) {
			throw new InvalidCastException();
		}

		#endregion

		#region IComparable<Time> Members

		public int CompareTo(Time other) {
			return this.time.CompareTo(other.time);
		}

		#endregion

		#region IFormattable Members

		public string ToString(string format, IFormatProvider formatProvider) {
			// Standard full and general formats map to time-only patterns so that no date is
			// printed. Other formats pass through to DateTime and may print the placeholder date.
			switch (format) {
				case null:
				case "":
				case "F":
				case "G":
					format = "T"; // Long date/time pattern, 6:15:00PM
					break;
				case "f":
				case "g":
					format = "t"; // Short date/time pattern, 6:15 PM
					break;
			}

			// Formats through a DateTime on 1 January of year 1, so a date-bearing custom format
			// shows that date.
			return new DateTime(1, 1, 1, time.Hours, time.Minutes, time.Seconds).ToString(format, formatProvider);
		}
		public string ToString(string format) {
			return this.ToString(format, null);
		}

		#endregion

		#region IComparable Members

		int IComparable.CompareTo(object obj) {
			// Throws InvalidCastException for a non-Time and NullReferenceException for null,
			// instead of ordering null first.
			return this.CompareTo((Time)obj);
		}

		#endregion
	}
}
