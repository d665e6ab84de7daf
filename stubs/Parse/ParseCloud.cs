// Stand-in for the Parse SDK's cloud functions: "getTime" answers this machine's clock (epoch milliseconds); every other function fails.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		/// <summary>A finished task: "getTime" gives the epoch milliseconds of this machine's clock; any other name is faulted.</summary>
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			if (name != "getTime")
				return Task.FromException<T>(new InvalidOperationException("Parse is offline: cloud function '" + name + "' is not available"));
			long ms = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			object value = typeof(T) == typeof(string) ? ms.ToString(CultureInfo.InvariantCulture) : Convert.ChangeType(ms, typeof(T), CultureInfo.InvariantCulture);
			return Task.FromResult((T)value);
		}
	}
}
