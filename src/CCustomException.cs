using System;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;

namespace custom_exception
{
	/// <summary>
	/// Exception that carries an error code in its Source, as "code|source".
	/// </summary>
	public class CCustomException:Exception
	{
		#region private members

		private string stackTrace;

		#endregion private members

		#region constructor

		/// <summary>
		/// The CCustomException.Constructor
		/// </summary>
		/// <param name="errorId">error code</param>
		/// <param name="source">source that follows the code</param>
		/// <param name="location">where the error was raised</param>
		/// <param name="stackTrace">stack trace reported by this exception</param>
		public CCustomException(int errorId, string source, string location, string stackTrace)
			: base("Error " + errorId + " in " + location)
		{
			this.Source = errorId + "|" + source;
			this.stackTrace = stackTrace;
		}

		#endregion constructor

		#region public members

		/// <summary>
		/// The stack trace given to the constructor.
		/// </summary>
		public override string StackTrace
		{
			get { return stackTrace; }
		}

		/// <summary>
		/// True when the exception's Source already starts with an error code and a pipe.
		/// </summary>
		/// <param name="e">exception</param>
		/// <returns></returns>
		public static bool CheckErrorIDExsists(Exception e)
		{
			return e.Source != null && Regex.IsMatch(e.Source, @"^\d+\|");
		}

		/// <summary>
		/// Throws the exception again, keeping its original stack trace.
		/// </summary>
		/// <param name="e">exception</param>
		public static void Rethrow(Exception e)
		{
			ExceptionDispatchInfo.Capture(e).Throw();
		}

		#endregion public members
	}
}
