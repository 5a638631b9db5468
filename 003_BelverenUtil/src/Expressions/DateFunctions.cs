/*
 * Provides the date functions of the expression language. RegisterOn binds each function name to a
 * factory, and each nested expression class can either evaluate its result directly or emit IL
 * that computes the same result. Date-valued nodes answer only through EvaluateDate and
 * GenerateDateIL, and the functions that take a date cast their argument to IDateExpression and
 * call those methods. Emitted IL reaches ExposedFunctions and OverrideToday through public
 * reflection lookups, so both paths see the same "today", including any value a test sets.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Reflection;

namespace Belveren.Util.Expressions {
    using Belveren.Util.Validation;

    public static class DateFunctions {
        /// <summary>
        /// The number is the argument count. Date accepts only numeric arguments, while Day, Month,
        /// Year, DayDiff and RecentAnniversary accept only dates. AddDays and AddMonths take a date
        /// followed by a number, and their own IFunction classes check each position.
        /// </summary>
        public static void RegisterOn(DefaultReferenceProvider functionProvider) {
            functionProvider.SetFunction("Date", DefaultFunction<DateExpression>.Instance("Date", 3, FunctionArgTypes.NumericOnly));
            functionProvider.SetFunction("Today", DefaultFunction<TodayExpression>.Instance("Today", 0));
            functionProvider.SetFunction("Day", DefaultFunction<DayExpression>.Instance("Day", 1, FunctionArgTypes.DateOnly));
            functionProvider.SetFunction("Month", DefaultFunction<MonthExpression>.Instance("Month", 1, FunctionArgTypes.DateOnly));
            functionProvider.SetFunction("Year", DefaultFunction<YearExpression>.Instance("Year", 1, FunctionArgTypes.DateOnly));
            functionProvider.SetFunction("DayDiff", DefaultFunction<DayDiffExpression>.Instance("DayDiff", 2, FunctionArgTypes.DateOnly));
            functionProvider.SetFunction("RecentAnniversary", DefaultFunction<RecentAnniversaryExpression>.Instance("RecentAnniversary", 1, FunctionArgTypes.DateOnly));
            functionProvider.SetFunction("AddDays", AddDaysFunction.Instance);
            functionProvider.SetFunction("AddMonths", AddMonthsFunction.Instance);
        }


        /// <summary>
        /// Turns a known Date into a Date(year, month, day) call on numeric constants, so it
        /// evaluates and compiles like a parsed call; for example, 2024-03-05 becomes Date(2024, 3,
        /// 5).
        /// </summary>
        public static IDateExpression CreateDateConstructor(Date date) {
            DateExpression dateExpression = new DateExpression();
            dateExpression.SetArguments(new List<IExpression> {
                new PrimitiveNumericExpression(date.Year), new PrimitiveNumericExpression(date.Month),
                new PrimitiveNumericExpression(date.Day)
            });
            return dateExpression;
        }
		/// <summary>
		/// These methods stay public with their exact signatures because emitted IL finds them with
		/// GetMethod by name and parameter types. Renaming them or reducing their visibility makes
		/// that lookup fail.
		/// </summary>
		public static class ExposedFunctions {
			/// <summary>
			/// An invalid combination such as (2023, 2, 30) surfaces as
			/// DateValuesOutOfRangeException wrapping the original exception, and it does so in
			/// both the evaluated and the compiled path.
			/// </summary>
			public static Date CreateDate(int year, int month, int day) {
				try {
					// create an instance of a date
					return new Date(year, month, day);
				} catch(System.ArgumentOutOfRangeException e) {
					// day/month combos that aren't valid will throw an exception; catch theException and throw a DateValuesOutOfRangeException
					throw new DateValuesOutOfRangeException(e);
				}
			}

            /// <summary>
            /// Returns the latest occurrence of d's month and day that is not after today; d's year
            /// is ignored. With today at 2024-06-15, 1990-08-20 gives 2023-08-20 and 1990-03-10
            /// gives 2024-03-10.
            /// </summary>
            public static Date RecentAnniversary(Date d) {
				Date today = Today;
                int month = d.Month;
                int day = d.Day;
                int result_year = today.Year;
                // The leap-day exception means that on 28 February of a year without 29 February a
                // 29 February anniversary counts as already reached, instead of stepping back a year.
                if(month > today.Month || month == today.Month && day > today.Day && !(day == 29 && month == 2 && today.Month == 2 && today.Day == 28 && !DateTime.IsLeapYear(today.Year))) {
                    result_year--;
                }
                // A 29 February anniversary in a year without that day falls on the 28th, so the
                // two examples above give 2023-02-28 and 2022-02-28.
                if(month == 2 && day == 29 && !DateTime.IsLeapYear(result_year)) {
                    day = 28;
                }
                return new Date(result_year, month, day);
            }
		}


		// help unit tests to pass since overriding methods like Date.Today
		// is impossible because Date is a struct.
		static Date? overrideToday;
		/// <summary>
		/// Public because GenerateToday finds its getter with BindingFlags.Public. Setting it
		/// changes the date seen by Today, TodayExpression and RecentAnniversary in both paths, and
		/// null restores Date.Today.
		/// </summary>
		public static Date? OverrideToday {
			get { return overrideToday; }
			set { overrideToday = value; }
		}
		static Date Today { get { return OverrideToday ?? Date.Today; } }
		/// <summary>
		/// Emits code that leaves on the stack the same Date the Today property returns. The
		/// nullable goes into a local so its address can be loaded, because GetValueOrDefault is an
		/// instance method on a struct. Date.Today is pushed as the default argument, so it is read
		/// even when an override is set.
		/// </summary>
		static void GenerateToday(ILGenerator gen) {
            LocalBuilder temp = gen.DeclareLocal(typeof(Nullable<Date>));
            gen.Emit(OpCodes.Call, typeof(DateFunctions)
			          .GetProperty("OverrideToday",
				                   BindingFlags.Static|BindingFlags.Public).GetGetMethod());
			gen.Emit(OpCodes.Stloc,temp);
			gen.Emit(OpCodes.Ldloca,temp);
            gen.Emit(OpCodes.Call, typeof(Date)
			          .GetProperty("Today",
				                   BindingFlags.Static|BindingFlags.Public).GetGetMethod());
            gen.Emit(OpCodes.Call, typeof(Nullable<Date>)
			          .GetMethod("GetValueOrDefault",new Type[] {typeof(Date)}));
		}
		/// <summary>
		/// EvaluateDate truncates each decimal with an int cast, and ILUtils.GenerateIntIL uses the
		/// same explicit conversion. As a result, Date(2024.9, 3, 5) builds 2024-03-05 in both
		/// paths.
		/// </summary>
		class DateExpression : AbstractFunctionExpression,IDateExpression {
			public DateExpression() : base("Date") {}
			
			/// <summary>
			/// A date is not a number, so callers must use EvaluateDate or GenerateDateIL; treating
			/// this node as numeric throws here.
			/// </summary>
			public override decimal Evaluate(IExpression[] runtimeVariables) {
				throw new NotSupportedException("Called Evaluate on a IDateExpression");
			}			

			public override void GenerateIL(ILGenerator gen) {
				throw new NotSupportedException("Called GenerateIL on a IDateExpression");
			}			

			public override ExpressionType ExpressionType {
				get { return ExpressionType.Date; }
			}

			public Date EvaluateDate(IExpression[] runtimeVariables) {
				return ExposedFunctions.CreateDate(
						(int)args[0].Evaluate(runtimeVariables),
						(int)args[1].Evaluate(runtimeVariables),
						(int)args[2].Evaluate(runtimeVariables));
			}

			/// <summary>
			/// Pushes year, month and day in CreateDate's parameter order, then calls it, leaving
			/// one Date on the stack.
			/// </summary>
			public void GenerateDateIL(ILGenerator gen) {
				ILUtils.GenerateIntIL(gen,args[0]);
				ILUtils.GenerateIntIL(gen,args[1]);
				ILUtils.GenerateIntIL(gen,args[2]);

				gen.Emit(OpCodes.Call,typeof(ExposedFunctions)
				         .GetMethod("CreateDate",new Type[]
				                    {typeof(int),typeof(int),typeof(int)}));
			}
		}
		class TodayExpression : AbstractFunctionExpression,IDateExpression {
			public TodayExpression() : base("Today") {}
			
			public override decimal Evaluate(IExpression[] runtimeVariables) {
				throw new NotSupportedException("Called Evaluate on a IDateExpression");
			}			

			public override void GenerateIL(ILGenerator gen) {
				throw new NotSupportedException("Called GenerateIL on a IDateExpression");
			}			

			public override ExpressionType ExpressionType {
				get { return ExpressionType.Date; }
			}

			public Date EvaluateDate(IExpression[] runtimeVariables) {
				// Reads the shared Today property, so OverrideToday applies here.
				return Today;
			}

			public void GenerateDateIL(ILGenerator gen) {
				GenerateToday(gen);
			}
		}
		/// <summary>
		/// Evaluate and GenerateIL produce a decimal, while GenerateIntIL leaves the int itself.
		/// Because IsValueInteger is true, ILUtils.GenerateIntIL uses that int directly and skips a
		/// decimal round trip.
		/// </summary>
		class DayExpression : AbstractFunctionExpression,IIntegerExpression {
			public DayExpression() : base("Day") {}

			public override decimal Evaluate(IExpression[] runtimeVariables) {
                return ((IDateExpression)args[0]).EvaluateDate(runtimeVariables).Day;
			}			

			public override void GenerateIL(ILGenerator gen) {
                GenerateIntIL(gen);
                // Widens the int left by GenerateIntIL into a decimal through the decimal(int)
                // constructor.
                gen.Emit(OpCodes.Newobj, typeof(decimal).GetConstructor(new Type[] {typeof(int)}));
			}			

			public override ExpressionType ExpressionType {
				get { return ExpressionType.Numeric; }
			}

			public bool IsValueInteger {
				get { return true; }
			}

			public void GenerateIntIL(ILGenerator gen) {
                ((IDateExpression)args[0]).GenerateDateIL(gen);
                // Get date and hold it in a local
                LocalBuilder tempDate = gen.DeclareLocal(typeof(Date));
                // The Date is stored in a local and its address loaded because the Day getter is
                // an instance member of a struct and needs an address as its receiver.
                gen.Emit(OpCodes.Stloc, tempDate);
                gen.Emit(OpCodes.Ldloca, tempDate);
                gen.Emit(OpCodes.Call, typeof(Date).GetProperty("Day").GetGetMethod());
			}
		}
		class MonthExpression : AbstractFunctionExpression,IIntegerExpression {
			public MonthExpression() : base("Month") {}

			public override decimal Evaluate(IExpression[] runtimeVariables) {
                return ((IDateExpression)args[0]).EvaluateDate(runtimeVariables).Month;
			}			

			public override void GenerateIL(ILGenerator gen) {
                GenerateIntIL(gen);
                gen.Emit(OpCodes.Newobj, typeof(decimal).GetConstructor(new Type[] {typeof(int)}));
			}			

			public override ExpressionType ExpressionType {
				get { return ExpressionType.Numeric; }
			}

			public bool IsValueInteger {
				get { return true; }
			}

			public void GenerateIntIL(ILGenerator gen) {
                ((IDateExpression)args[0]).GenerateDateIL(gen);
                // Get date and hold it in a local
                LocalBuilder tempDate = gen.DeclareLocal(typeof(Date));
                gen.Emit(OpCodes.Stloc, tempDate);
                gen.Emit(OpCodes.Ldloca, tempDate);
                gen.Emit(OpCodes.Call, typeof(Date).GetProperty("Month").GetGetMethod());
			}
		}
		class YearExpression : AbstractFunctionExpression,IIntegerExpression {
			public YearExpression() : base("Year") {}

			public override decimal Evaluate(IExpression[] runtimeVariables) {
                return ((IDateExpression)args[0]).EvaluateDate(runtimeVariables).Year;
			}			

			public override void GenerateIL(ILGenerator gen) {
                GenerateIntIL(gen);
                gen.Emit(OpCodes.Newobj, typeof(decimal).GetConstructor(new Type[] {typeof(int)}));
			}			

			public override ExpressionType ExpressionType {
				get { return ExpressionType.Numeric; }
			}

			public bool IsValueInteger {
				get { return true; }
			}

			public void GenerateIntIL(ILGenerator gen) {
                ((IDateExpression)args[0]).GenerateDateIL(gen);
                // Get date and hold it in a local
                LocalBuilder tempDate = gen.DeclareLocal(typeof(Date));
                gen.Emit(OpCodes.Stloc, tempDate);
                gen.Emit(OpCodes.Ldloca, tempDate);
                gen.Emit(OpCodes.Call, typeof(Date).GetProperty("Year").GetGetMethod());
			}
		}	

		/// <summary>
		/// Returns the second date minus the first in whole days, so DayDiff(2024-01-01,
		/// 2024-03-01) is 60 and swapping the arguments gives -60.
		/// </summary>
		class DayDiffExpression : AbstractFunctionExpression,IIntegerExpression {
			public DayDiffExpression() : base("DayDiff") {}

			public override decimal Evaluate(IExpression[] runtimeVariables) {
                Date d1 = ((IDateExpression)args[0]).EvaluateDate(runtimeVariables);
                Date d2 = ((IDateExpression)args[1]).EvaluateDate(runtimeVariables);
                TimeSpan span = d2.Subtract(d1);
                // TotalDays is a double, and the int cast drops any fraction toward zero, which is
                // the same truncation Conv_I4 performs in the compiled path.
                return (int)span.TotalDays;
			}			

			public override void GenerateIL(ILGenerator gen) {
                GenerateIntIL(gen);
                gen.Emit(OpCodes.Newobj, typeof(decimal).GetConstructor(new Type[] {typeof(int)}));
			}			

			public override ExpressionType ExpressionType {
				get { return ExpressionType.Numeric; }
			}

			public bool IsValueInteger {
				get { return true; }
			}

			public void GenerateIntIL(ILGenerator gen) {
				// Both dates are computed before the subtraction, first argument first, matching
				// the order used in Evaluate.
				LocalBuilder date1 = gen.DeclareLocal(typeof(Date));
				LocalBuilder date2 = gen.DeclareLocal(typeof(Date));
				LocalBuilder timespan = gen.DeclareLocal(typeof(TimeSpan));

                ((IDateExpression)args[0]).GenerateDateIL(gen);
				gen.Emit(OpCodes.Stloc, date1);
                ((IDateExpression)args[1]).GenerateDateIL(gen);
				gen.Emit(OpCodes.Stloc, date2);

				// Subtract is an instance call on date2, so date2's address is the receiver and
				// date1 is the value argument, which computes date2 minus date1.
				gen.Emit(OpCodes.Ldloca, date2);
				gen.Emit(OpCodes.Ldloc, date1);
				gen.Emit(OpCodes.Call, typeof(Date).GetMethod("Subtract", new Type[] { typeof(Date) }));
				gen.Emit(OpCodes.Stloc, timespan);
				// TotalDays is also an instance getter on a struct, so the TimeSpan goes through a
				// local to take its address.
				gen.Emit(OpCodes.Ldloca, timespan);
				gen.Emit(OpCodes.Call, typeof(TimeSpan).GetProperty("TotalDays").GetGetMethod());
                gen.Emit(OpCodes.Conv_I4);
			}
		}

		class RecentAnniversaryExpression : AbstractFunctionExpression,IDateExpression {
			public RecentAnniversaryExpression() : base("RecentAnniversary") { }

			public override decimal Evaluate(IExpression[] runtimeVariables) {
				throw new NotSupportedException("Called Evaluate on a IDateExpression");
			}

			public override void GenerateIL(ILGenerator gen) {
				throw new NotSupportedException("Called GenerateIL on a IDateExpression");
			}			

			public override ExpressionType ExpressionType {
				get { return ExpressionType.Date; }
			}

			public Date EvaluateDate(IExpression[] runtimeVariables) {
				// Only the inner date's month and day matter here; the compiled path calls the
				// same ExposedFunctions.RecentAnniversary.
				return ExposedFunctions.RecentAnniversary(((IDateExpression) args[0]).EvaluateDate(runtimeVariables));
			}

			public void GenerateDateIL(ILGenerator gen) {
                ((IDateExpression) args[0]).GenerateDateIL(gen);
				gen.Emit(OpCodes.Call, typeof(ExposedFunctions).GetMethod("RecentAnniversary",new Type[] {typeof(Date)}));
			}
		}

		/// <summary>
		/// Created on the first read of Instance and shared afterwards; NumberOfArguments reports
		/// two.
		/// </summary>
		class AddDaysFunction : IFunction {
			static IFunction instance = null;
			
			public static IFunction Instance {
				get {
					if(instance == null) {
						instance = new AddDaysFunction();
					}
					return instance;
				}
			}
			
			public int NumberOfArguments {
				get { return 2; }
			}
			
			/// <summary>
			/// Reads arguments 0 and 1 directly, so at least two are expected. Failures report
			/// 1-based positions, so a non-date first argument reports position 1.
			/// </summary>
			public IExpression CreateExpression(IList<IExpression> arguments) {
				if(arguments[0].ExpressionType != ExpressionType.Date) {
					throw new ValidationException( 
                                new ValidationResult( new FunctionArgumentMustBeDateValidationFailure("AddDays", 1)));
				}
                if(arguments[1].ExpressionType != ExpressionType.Numeric) {
					throw new ValidationException(
                            new ValidationResult( new FunctionArgumentMustBeNumericValidationFailure("AddDays", 2)));
				}
				AddDaysExpression expr = new AddDaysExpression();
				expr.SetArguments(arguments);
				return expr;
			}
		}
		
		class AddDaysExpression : AbstractFunctionExpression,IDateExpression {
			public AddDaysExpression() : base("AddDays") {}
			
			public override decimal Evaluate(IExpression[] runtimeVariables) {
				throw new NotSupportedException("Called Evaluate on a IDateExpression");
			}
			
			public override void GenerateIL(ILGenerator gen) {
				throw new NotSupportedException("Called GenerateIL on a IDateExpression");
			}
			
			public override ExpressionType ExpressionType {
				get { return ExpressionType.Date; }
			}
			
			/// <summary>
			/// The day count is converted from decimal to double, so a fractional count is passed
			/// to Date.AddDays rather than being truncated to an integer.
			/// </summary>
			public Date EvaluateDate(IExpression[] runtimeVariables) {
				return ((IDateExpression)args[0]).EvaluateDate(runtimeVariables).AddDays(
                        (double)args[1].Evaluate(runtimeVariables));
			}
			
			public void GenerateDateIL(ILGenerator gen) {
                ((IDateExpression)args[0]).GenerateDateIL(gen);
				LocalBuilder tempDate = gen.DeclareLocal(typeof(Date));
                gen.Emit(OpCodes.Stloc, tempDate);
                gen.Emit(OpCodes.Ldloca, tempDate);
				// args[1] leaves a decimal, which op_Explicit converts to the double that AddDays
				// expects; the Date's address already sits below it as the receiver.
				args[1].GenerateIL(gen);
				gen.Emit(OpCodes.Call,ILUtils.GetDecimalToFloat64Method());
                gen.Emit(OpCodes.Call, typeof(Date).GetMethod("AddDays"));
			}
		}
		
		class AddMonthsFunction : IFunction {
			static IFunction instance = null;
			
			public static IFunction Instance {
				get {
					if(instance == null) {
						instance = new AddMonthsFunction();
					}
					return instance;
				}
			}
			
			public int NumberOfArguments {
				get { return 2; }
			}
			
			/// <summary>
			/// Makes the same checks as AddDaysFunction, reported under the name AddMonths.
			/// </summary>
			public IExpression CreateExpression(IList<IExpression> arguments) {
				if(arguments[0].ExpressionType != ExpressionType.Date) {
					throw new ValidationException(
                            new ValidationResult( new FunctionArgumentMustBeDateValidationFailure("AddMonths", 1)));
				}				
				if(arguments[1].ExpressionType != ExpressionType.Numeric) {
                    throw new ValidationException(
                            new ValidationResult( new FunctionArgumentMustBeNumericValidationFailure("AddMonths", 2)));				
                }
				AddMonthsExpression expr = new AddMonthsExpression();
				expr.SetArguments(arguments);
				return expr;
			}
		}
		
		class AddMonthsExpression : AbstractFunctionExpression,IDateExpression {
			public AddMonthsExpression() : base("AddMonths") {}
			
			public override decimal Evaluate(IExpression[] runtimeVariables) {
				throw new NotSupportedException("Called Evaluate on a IDateExpression");
			}
			
			public override void GenerateIL(ILGenerator gen) {
				throw new NotSupportedException("Called GenerateIL on a IDateExpression");
			}
			
			public override ExpressionType ExpressionType {
				get { return ExpressionType.Date; }
			}
			
			public Date EvaluateDate(IExpression[] runtimeVariables) {
                // The month count is truncated toward zero, so 1.7 adds one month and -1.7
                // subtracts one; the compiled path uses the same decimal-to-int conversion.
                return ((IDateExpression)args[0]).EvaluateDate(runtimeVariables).AddMonths(
                        (int)args[1].Evaluate(runtimeVariables));
			}
			
			public void GenerateDateIL(ILGenerator gen) {
                ((IDateExpression)args[0]).GenerateDateIL(gen);
				LocalBuilder tempDate = gen.DeclareLocal(typeof(Date));
                gen.Emit(OpCodes.Stloc, tempDate);
                gen.Emit(OpCodes.Ldloca, tempDate);
				args[1].GenerateIL(gen);
				gen.Emit(OpCodes.Call, ILUtils.GetDecimalToInt32Method());
                gen.Emit(OpCodes.Call, typeof(Date).GetMethod("AddMonths"));
			}
		}
	}

}
