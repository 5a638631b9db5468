using System;

namespace Belveren.Util {
	public static class EnumUtil {

		#region TryParse
		/// <summary>
		/// Convert a string to the enum value of type enumType
		/// parses PascalCase literal values, combinations of values like
		/// &quot;REGULAR_TIME_OFF, FLOAT_TIME_OFF&quot; or a numeric value.
		/// </summary>
		/// <param name="enumType"></param>
		/// <param name="value"></param>
		/// <param name="ignoreCase"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public static bool TryParse( Type enumType, string value, bool ignoreCase, out object result ) {
			// Starts as the enum's zero value, which is what every false return leaves in result.
			result = Activator.CreateInstance( enumType );
			//handle empty string
			//and nulls
			if( value == null ) {
				return false;
			}
			value = value.Trim();
			if( value.Length == 0 ) {
				return false;
			}

			//now handle numeric values
			//we'll assume that it's only a numeric value
			//if it starts with a digit or a sign.
			long longValue;
			// Example: "-1" or "+3" parse as numbers; a name starting with a digit can't be an
			// enum member, so nothing is lost.
			if( char.IsDigit( value[0] ) || '+' == value[0] || '-' == value[0] ) {

				if( !long.TryParse( value, out longValue ) ) {
					return false;
				}
				// Numbers outside the declared members are accepted without a check.
				result = Enum.ToObject( enumType, longValue );
				return true;
			}

			//Now we know this is a combination of enum names
			string[] enumNames = Enum.GetNames( enumType );
			Array enumValues = Enum.GetValues( enumType );
			//enum values are combined as ulongs, whatever their underlying type.

			//now split on , 
			ulong finalValue = 0;
			// "A, B" becomes A|B; an empty piece such as in "A,,B" matches no name and fails the
			// whole parse.
			foreach( string token in value.Split( enumSeperatorCharArray ) ) {
				string compareTo = token.Trim();
				bool ok = false;
				for( int pass = 0; pass < enumNames.Length; pass++ ) {
					if( 0 == string.Compare( enumNames[pass], compareTo,
						ignoreCase ? StringComparison.InvariantCultureIgnoreCase : StringComparison.InvariantCulture ) ) {
						// Members are merged through ulong whatever the underlying type; a negative
						// value of a signed enum keeps its bits.
						object memberValue = enumValues.GetValue( pass );
						finalValue |= memberValue is ulong ? (ulong)memberValue : unchecked( (ulong)Convert.ToInt64( memberValue ) );
						ok = true;
						break;
					}
				}
				if( !ok ) {
					return false;
				}
			}
			result = Enum.ToObject( enumType, finalValue );
			return true;
		}
		private static char[] enumSeperatorCharArray = { ',' }; //I'd use a const but C# doesn't allow initializing arrays as constants.
		public static bool TryParse( Type enumType, string value, out object result ) {
			return TryParse( enumType, value, false, out result );
		}
		public static bool TryParse<T>( string value, out T result ) where T : struct {
			return TryParse<T>( value, false, out result );
		}
		public static bool TryParse<T>( string value, bool ignoreCase, out T result ) where T : struct {
			object tmpResult;
			bool found = TryParse( typeof( T ), value, ignoreCase, out tmpResult );
			// result is set even on failure, holding the zero value.
			result = (T)tmpResult;
			return found;
		}
		#endregion

		#region Parse with exception
		/// <summary>
		/// Parse an enum from a string using the generic types to infer the type.
		/// throws an ArgumentExcepton if the parse fails.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <returns></returns>
		public static T Parse<T>( string value ) where T : struct {
			return Parse<T>( value, false );
		}

		/// <summary>
		/// Parse an enum from a string using the generic types to infer the type.
		/// throws an ArgumentExcepton if the parse fails.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <param name="ignoreCase"></param>
		/// <returns></returns>
		public static T Parse<T>( string value, bool ignoreCase ) where T : struct {
			T result;
			if( !TryParse<T>( value, ignoreCase, out result ) ) throw new ArgumentException( "Parse failed", "value" );
			return result;
		}
		#endregion

		#region Parse with default value
		/// <summary>
		/// Parse an enum from a string using the generic types to infer the type.
		/// returns the specified defaultValue if the parse fails.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public static T Parse<T>( string value, T defaultValue ) where T : struct {
			return Parse<T>( value, defaultValue, false );
		}

		/// <summary>
		/// Parse an enum from a string using the generic types to infer the type.
		/// returns the specified defaultValue if the parse fails.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <param name="defaultValue"></param>
		/// <param name="ignoreCase"></param>
		/// <returns></returns>
		public static T Parse<T>( string value, T defaultValue, bool ignoreCase ) where T : struct {
			T result;
			if( !TryParse<T>( value, ignoreCase, out result ) ) return defaultValue;
			return result;
		}
		#endregion
	}
}
