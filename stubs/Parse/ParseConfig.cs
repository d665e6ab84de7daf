// Stand-in for the Parse SDK's remote config: serves the local JSON file named by EGGFIGHT_PARSE_CONFIG, otherwise fails as offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseConfig
	{
		/// <summary>The environment variable holding the path of the config file: a JSON object of key to value (or Parse's {"params": {...}}).</summary>
		public const string PathVariable = "EGGFIGHT_PARSE_CONFIG";

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowReadingFromString };
		static ParseConfig current;
		static ParseConfig() { UnityEngine.Player.ResetHooks += () => current = null; }

		readonly Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

		/// <summary>The last config fetched in this run (empty before any).</summary>
		public static ParseConfig CurrentConfig => current ?? new ParseConfig();

		/// <summary>A finished task: the config read from the file, or faulted when no file is set (offline) or it cannot be read.</summary>
		public static Task<ParseConfig> GetAsync()
		{
			string path = Environment.GetEnvironmentVariable(PathVariable);
			if (string.IsNullOrEmpty(path))
				return Task.FromException<ParseConfig>(new InvalidOperationException("Parse is offline: no config (" + PathVariable + " is not set)"));
			try
			{
				var config = new ParseConfig();
				using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					JsonElement root = doc.RootElement;
					if (root.TryGetProperty("params", out JsonElement inner) && inner.ValueKind == JsonValueKind.Object) root = inner;
					foreach (JsonProperty p in root.EnumerateObject()) config.values[p.Name] = p.Value.Clone();
				}
				current = config;
				return Task.FromResult(config);
			}
			catch (Exception e) { return Task.FromException<ParseConfig>(e); }
		}

		/// <summary>The value under key (a non-string value asked as string gives its JSON text); KeyNotFoundException when absent.</summary>
		public T Get<T>(string key)
		{
			if (!values.TryGetValue(key, out JsonElement e)) throw new KeyNotFoundException("Parse config has no key '" + key + "'");
			if (typeof(T) == typeof(string) && e.ValueKind != JsonValueKind.String) return (T)(object)e.GetRawText();
			return e.Deserialize<T>(options);
		}
	}
}
