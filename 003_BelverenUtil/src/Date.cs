using System;
using System.Globalization;
using Belveren.Util.Properties;

namespace Belveren.Util
{
   /// <summary>
   /// Represents a Date independant of any time/timezone, or as in the future, or in the past.
   /// </summary>
   /// <remarks>
   /// <para>The primary intent of this struct is to contain a date value, and nothing else.</para>
   /// <para>The special values <see cref="Past"/> and <see cref="Future"/> compare as less than and
   /// greater than any other date respectively.</para>
   /// </remarks>
   [Serializable]
   public partial struct Date
      : IConvertible, IComparable<Date>, IEquatable<Date>, IFormattable, IComparable
   {
      #region Data Members

      /// <summary>
      /// Represents a value in the past.
      /// </summary>
      static Date s_past;

      /// <summary>
      /// Represents a value in the future.
      /// </summary>
      static Date s_future;

      /// <summary>
      /// Actual date data.
      /// </summary>
      DateTime date;

      /// <summary>
      /// True once the date value has been set.
      /// </summary>
      bool initialized;

      /// <summary>
      /// Used to make sure value less than everything else if true.
      /// </summary>
      bool isPast;

      /// <summary>
      /// Used to make sure value greater than everything else if true.
      /// </summary>
      bool isFuture;
      #endregion

      #region Public Static Stuff
      /// <summary>
      /// Represents a Date in the past, which is less than any other Date.
      /// </summary>
      public static Date Past
      {
         get
         {
            return s_past;
         }
      }

      /// <summary>
      /// Represents a Date in the future, which is greater than any other Date.
      /// </summary>
      public static Date Future
      {
         get
         {
            return s_future;
         }
      }

      /// <summary>
      /// The minimum value of a Date.
      /// </summary>
      public static Date MinValue
      {
         get
         {
            return new Date( DateTime.MinValue );
         }
      }

      /// <summary>
      /// The maximum value of a Date.
      /// </summary>
      public static Date MaxValue
      {
         get
         {
            return new Date( DateTime.MaxValue );
         }
      }

      /// <summary>
      /// Returns the current date. Note that this is a snapshot in time.
      /// </summary>
      public static Date Today
      {
         get
         {
            return new Date( DateTime.Now );
         }
      }
      #endregion

      #region Public Properties
      /// <summary>
      /// Means value is in the past.
      /// </summary>
      public bool IsPast
      {
         get
         {
            return isPast;
         }
      }

      /// <summary>
      /// Means value is in the future.
      /// </summary>
      public bool IsFuture
      {
         get
         {
            return isFuture;
         }
      }

      /// <summary>
      /// The day of this date.
      /// </summary>
      public int Day
      {
         get
         {
            EnsureInitialized();
            EnsureNotFutureOrPast();
            return date.Day;
         }
      }

      /// <summary>
      /// The day of the week of this date.
      /// </summary>
      public DayOfWeek DayOfWeek
      {
         get
         {
            EnsureInitialized();
            EnsureNotFutureOrPast();
            return date.DayOfWeek;
         }
      }

      /// <summary>
      /// The day of the year of this date.
      /// </summary>
      public int DayOfYear
      {
         get
         {
            EnsureInitialized();
            EnsureNotFutureOrPast();
            return date.DayOfYear;
         }
      }

      /// <summary>
      /// The month of this date.
      /// </summary>
      public int Month
      {
         get
         {
            EnsureInitialized();
            EnsureNotFutureOrPast();
            return date.Month;
         }
      }

      /// <summary>
      /// The year of this date.
      /// </summary>
      public int Year
      {
         get
         {
            EnsureInitialized();
            EnsureNotFutureOrPast();
            return date.Year;
         }
      }
      #endregion

      #region Constructors

      /// <summary>
      /// Sets up the past and future values.
      /// </summary>
      static Date()
      {
         // Past and Future are marked initialized so that EnsureInitialized never replaces them
         // with today's date.
         s_past = default( Date );
         s_past.initialized = true;
         s_past.isPast = true;
         s_future = default( Date );
         s_future.initialized = true;
         s_future.isFuture = true;
      }
 
      /// <summary>
      /// Initializes a new instance of the <see cref="Date"/> struct.
      /// </summary>
      public Date( int year, int month, int day )
         : this( new DateTime( year, month, day ) )
      {
      }
      
      /// <summary>
      /// Initializes a new instance of the <see cref="Date"/> struct.
      /// </summary>
      public Date( DateTime datetime )
      {
         initialized = true;
         // The time portion is dropped, so two values from the same day compare equal.
         date = datetime.Date;
         isFuture = false;
         isPast = false;
      }
      #endregion

      #region Operators
      /// <summary>
      /// Returns a System.DateTime from a Date. If the Datetime is past or
      /// future a Date will return a System.DateTime.MinValue or
      /// MaxValue.
      /// </summary>
      public static explicit operator DateTime( Date value )
      {
         // An uninitialized default Date converts to MinValue here, whereas most other members
         // treat it as today.
         if (!value.initialized || value.isPast) return DateTime.MinValue;
         if (value.isFuture) return DateTime.MaxValue;
         return value.date;
      }

      /// <summary>
      /// Adds a time span to a date.
      /// </summary>
      public static Date operator +( Date d, TimeSpan t )
      {
         // Past and Future absorb arithmetic, so adding or subtracting a span returns them
         // unchanged.
         if (d.IsPast) return d;
         if (d.IsFuture) return d;
         // A default Date is today here too, rather than the DateTime.MinValue it casts to.
         d.EnsureInitialized();
         return new Date( (DateTime)d + t );
      }

      /// <summary>
      /// Subtracts a time span from a date.
      /// </summary>
      public static Date operator -( Date d, TimeSpan t )
      {
         if (d.IsPast) return d;
         if (d.IsFuture) return d;
         d.EnsureInitialized();
         return new Date( (DateTime)d - t );
      }

      /// <summary>
      /// Tests for equality.
      /// </summary>
      public static bool operator ==( Date d1, Date d2 )
      {
         return d1.Equals( d2 );
      }

      /// <summary>
      /// Tests for inequality.
      /// </summary>
      public static bool operator !=( Date d1, Date d2 )
      {
         return !d1.Equals( d2 );
      }

      /// <summary>
      /// True if the date value if greater than the specified date.
      /// </summary>
      public static bool operator >( Date d1, Date d2 )
      {
         return d1.CompareTo( d2 ) > 0;
      }

      /// <summary>
      /// True if the date value is less than the specified date.
      /// </summary>
      public static bool operator <( Date d1, Date d2 )
      {
         return d1.CompareTo( d2 ) < 0;
      }

      /// <summary>
      /// True if the date value if greater than or equal to the specified date.
      /// </summary>
      public static bool operator >=( Date d1, Date d2 )
      {
         return d1.CompareTo( d2 ) >= 0;
      }

      /// <summary>
      /// True if the date value if less than or equal to the specified date.
      /// </summary>
      public static bool operator <=( Date d1, Date d2 )
      {
         return d1.CompareTo( d2 ) <= 0;
      }
      #endregion

      #region Public Static - Parsing
      /// <summary>
      /// Parses a string and returns its date equivalent.
      /// </summary>
      public static Date Parse( string s )
      {
         return Parse( s, null as IFormatProvider );
      }

      /// <summary>
      /// Parses a string and returns its date equivalent.
      /// </summary>
      public static Date Parse( string s, IFormatProvider provider )
      {
         return Parse( s, provider, DateTimeStyles.None );
      }

      /// <summary>
      /// Parses a string and returns its date equivalent.
      /// </summary>
      public static Date Parse( string s, IFormatProvider provider, DateTimeStyles styles )
      {
         return new Date( DateTime.Parse( s, provider, styles ) );
      }

      /// <summary>
      /// Parses a string using the current culture and the specified styles. It will return false
      /// and set the specified result to zero if the input string is not valid.
      /// </summary>
      public static bool TryParse( string s, out Date result )
      {
         return TryParse( s, null as IFormatProvider, DateTimeStyles.None, out result );
      }

      /// <summary>
      /// Parses a string using the specified culture and the specified styles. It will return false
      /// and set the specified result to zero if the input string is not valid.
      /// </summary>
      public static bool TryParse( string s, IFormatProvider provider, DateTimeStyles styles, out Date result )
      {
         DateTime parsed;

         if (DateTime.TryParse( s, provider, styles, out parsed ))
         {
            result = new Date( parsed );
            return true;
         }

         // On failure the result is the uninitialized default, which most members later read as
         // today, not as zero.
         result = default;

         return false;
      }
      #endregion

      #region Public Static - ParseExact
      /// <summary>
      /// Parses a string and returns its date equivalent.
      /// </summary>
      public static Date ParseExact( string s, string format, IFormatProvider provider )
      {
         return ParseExact( s, format, provider, DateTimeStyles.None );
      }
      /// <summary>
      /// Parses a string and returns its date equivalent.
      /// </summary>
      public static Date ParseExact( string s, string format, IFormatProvider provider, DateTimeStyles styles )
      {
         return ParseExact( s, new[] { format }, provider, styles );
      }
      /// <summary>
      /// Parses a string and returns its date equivalent.
      /// </summary>
      public static Date ParseExact( string s, string[] formats, IFormatProvider provider, DateTimeStyles styles )
      {
         return new Date( DateTime.ParseExact( s, formats, provider, styles ) );
      }

      /// <summary>
      /// Parses a string using the specified culture, format, and styles. It will return false
      /// and set the specified result to the default value if the input does not match the format.
      /// </summary>
      public static bool TryParseExact( string s, string format, IFormatProvider provider, DateTimeStyles styles, out Date result )
      {
         return TryParseExact( s, new[] { format }, provider, styles, out result );
      }

      /// <summary>
      /// Parses a string using the specified culture, format, and styles. It will return false
      /// and set the specified result to the default value if the input does not match the format.
      /// </summary>
      public static bool TryParseExact( string s, string[] formats, IFormatProvider provider, DateTimeStyles styles, out Date result )
      {
         DateTime parsed;

         if (DateTime.TryParseExact( s, formats, provider, styles, out parsed ))
         {
            result = new Date( parsed );
            return true;
         }
         result = default;
         return false;
      }
      #endregion

      #region Public Methods

      /// <summary>See <see cref="Object.ToString()"/> </summary>
      public override string ToString()
      {
         return ToString( (string)null );
      }

      /// <summary>
      /// Returns a string representation of this date.
      /// Returns an empty string if this is future or past.
      /// </summary>
      public string ToShortDateString()
      {
         // Checked before EnsureInitialized, because Past and Future have no date to format.
         if (IsPast || IsFuture)
         {
            return string.Empty;
         }
         EnsureInitialized();
         return date.ToShortDateString();
      }

      /// <summary>
      /// Returns a string representation of this date.
      /// Returns an empty string if this is future or past.
      /// </summary>
      public string ToLongDateString()
      {
         if (IsPast || IsFuture)
         {
            return string.Empty;
         }
         EnsureInitialized();
         return date.ToLongDateString();
      }
      #endregion

      #region Private Stuff - Implementation details for a bunch of things

      /// <summary>
      /// A default Date with no value set adopts today's date on first use. Because Date is a
      /// struct, this only updates the copy on which it is called.
      /// </summary>
      private void EnsureInitialized()
      {
         if (!initialized)
         {
            // The Today snapshot is taken at the moment of first use, so two default values read
            // on different days can differ.
            date = (DateTime)Today;
            initialized = true;
         }
      }

      private void EnsureNotFutureOrPast()
      {
         if (isPast)
         {
            throw new InvalidOperationException( Resources.ErrorInvalidAccessOfPast );
         }
         if (isFuture)
         {
            throw new InvalidOperationException( Resources.ErrorInvalidAccessOfFuture );
         }
      }
      #endregion
   }

   #region Object Override Methods - For Date
   public partial struct Date
   {
      /// <summary>
      /// Returns true if obj is equal to this date instance.
      /// </summary>
      public override bool Equals( object obj )
      {
         // Struct Dates are compared by value; a DateTime argument has its time portion dropped
         // before comparing.
         if (obj is Date d) return Equals( d );

         // A DateTime is compared by converting it to a Date first,
         // as it cannot be implicitly converted.
         if (obj is DateTime dt)
         {
            EnsureInitialized();
            return new Date( dt ).Equals( this );
         }

         // Any other type falls back to ValueType equality, which is false for non-Date types.
         return base.Equals( obj );
      }

      /// <summary>See <see cref="Object.GetHashCode()"/> </summary>
      public override int GetHashCode()
      {
         EnsureInitialized();
         // Past and Future both hash the default DateTime, so they collide, though this stays
         // consistent with Equals.
         return date.GetHashCode();
      }
   }
   #endregion

   #region Public Method - General Date Methods
   public partial struct Date
   {
      /// <summary>
      /// Adds a certain number of days to this date and return the resulting date.
      /// </summary>
      public Date AddDays( double value )
      {
         // Past and Future absorb arithmetic, as the operators do.
         if (IsPast || IsFuture) return this;
         EnsureInitialized();
         return new Date( date.AddDays( value ) );
      }

      /// <summary>
      /// Adds a certain number of months to this date and return the resulting date.
      /// </summary>
      public Date AddMonths( int months )
      {
         if (IsPast || IsFuture) return this;
         EnsureInitialized();
         return new Date( date.AddMonths( months ) );
      }

      /// <summary>
      /// Adds a certain number of years to this date and return the resulting date.
      /// </summary>
      public Date AddYears( int value )
      {
         if (IsPast || IsFuture) return this;
         EnsureInitialized();
         return new Date( date.AddYears( value ) );
      }

      /// <summary>
      /// Returns the TimeSpan between two dates.
      /// </summary>
      public TimeSpan Subtract( Date d )
      {
         EnsureInitialized();
         d.EnsureInitialized();
         EnsureNotFutureOrPast();
         d.EnsureNotFutureOrPast();
         // Both are real dates by this point, so the casts yield the stored dates; a whole-day
         // difference is expected, for example 2 March minus 1 March is 1 day.
         return (DateTime)this - (DateTime)d;
      }

      /// <summary>
      /// Compares two dates and returns a number representing the order.
      /// Returns &lt; 0 if d1 is less than d2.
      /// Returns == 0 if d1 is equal to d2.
      /// Returns &gt; 0 if d1 is greater than d2.
      /// </summary>
      /// <remarks>
      /// This function accepts Date.Future and Date.Past, which is
      /// useful for sorting a list that contains dates in the future
      /// and in the past.
      /// </remarks>
      public static int Compare( Date d1, Date d2 )
      {
         // The public function needs to ensure that the data is initialized
         // as it doesnt call compareTo on the instances
         d1.EnsureInitialized();
         // These calls act on parameter copies, so the callers' values stay uninitialized.
         d2.EnsureInitialized();

         return d1.CompareTo( d2 );
      }
   }
   #endregion

   #region IConvertible Members
   public partial struct Date
   {
      TypeCode IConvertible.GetTypeCode()
      {
         EnsureInitialized();
         return date.GetTypeCode();
      }

      bool IConvertible.ToBoolean( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToBoolean( provider );
      }

      byte IConvertible.ToByte( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToByte( provider );
      }

      char IConvertible.ToChar( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToChar( provider );
      }

      DateTime IConvertible.ToDateTime( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToDateTime( provider );
      }

      decimal IConvertible.ToDecimal( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToDecimal( provider );
      }

      double IConvertible.ToDouble( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToDouble( provider );
      }

      short IConvertible.ToInt16( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToInt16( provider );
      }

      int IConvertible.ToInt32( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToInt32( provider );
      }

      long IConvertible.ToInt64( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToInt64( provider );
      }

      sbyte IConvertible.ToSByte( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToSByte( provider );
      }

      float IConvertible.ToSingle( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToSingle( provider );
      }

      string IConvertible.ToString( IFormatProvider provider )
      {
         EnsureInitialized();
         return ToString( (string)null, provider );
      }

      object IConvertible.ToType( Type conversionType, IFormatProvider provider )
      {
         EnsureInitialized();
         // Asking for a Date returns this value boxed and unconverted; every other type is
         // delegated to DateTime's conversion, which throws for most numeric types.
         if (conversionType.Equals( typeof( Date ) )) return this;
         return ((IConvertible)date).ToType( conversionType, provider );
      }

      ushort IConvertible.ToUInt16( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToUInt16( provider );
      }

      uint IConvertible.ToUInt32( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToUInt32( provider );
      }

      ulong IConvertible.ToUInt64( IFormatProvider provider )
      {
         EnsureInitialized();
         return ((IConvertible)date).ToUInt64( provider );
      }
   }
   #endregion

   #region IComparable<Date> Members
   public partial struct Date
   {
      /// <summary>See <see cref="IComparable{T}.CompareTo(T)"/> </summary>
      public int CompareTo( Date other )
      {
         // Ordering is Past, then every real date, then Future; two Past values or two Future
         // values compare as 0.
         EnsureInitialized();
         other.EnsureInitialized();

         if (IsPast)
         {
            if (other.IsPast) return 0;
            else return -1;
         }

         if (IsFuture)
         {
            if (other.IsFuture) return 0;
            else return 1;
         }

         if (other.IsPast) return 1;
         if (other.IsFuture) return -1;
         return date.CompareTo( other.date );
      }
   }
   #endregion

   #region IEquatable<Date> Members
   public partial struct Date
   {
      /// <summary>See <see cref="IEquatable{T}.Equals(T)"/> </summary>
      public bool Equals( Date other )
      {
         EnsureInitialized();
         other.EnsureInitialized();

         if (IsPast)
         {
            if (other.IsPast) return true;
            else return false;
         }

         if (IsFuture)
         {
            if (other.IsFuture) return true;
            else return false;
         }

         if (other.IsPast || other.IsFuture) return false;
         return date.Equals( other.date );
      }
   }
   #endregion

   #region IFormattable Members
   public partial struct Date
   {
      /// <summary> See <see cref="IFormattable.ToString"/> </summary>
      public string ToString( string format, IFormatProvider formatProvider )
      {
         EnsureInitialized();
         // Past and Future format as an empty string for every format.
         if (IsPast || IsFuture) return string.Empty;

         switch (format)
         {
            case null:
            case "":
            case "G":
            case "g":
               // The general formats are mapped to date-only patterns so that no time portion
               // appears: G becomes d, the short date, and F becomes D, the long date.
               format = "d";
               break;
            case "F":
            case "f":
               format = "D";
               break;
         }
         return date.ToString( format, formatProvider );
      }

      /// <summary> See <see cref="IFormattable.ToString"/> </summary>
      public string ToString( string format )
      {
         return ToString( format, null );
      }
   }
   #endregion

   #region IComparable Members
   public partial struct Date
   {
      int IComparable.CompareTo( object obj )
      {
         // A non-Date argument throws InvalidCastException, and null throws NullReferenceException
         // during unboxing.
         return CompareTo( (Date)obj );
      }
   }
   #endregion
}
