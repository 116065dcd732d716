// Stand-in for GameDevWare.Serialization.Json (a JSON library not served by NuGet), done with
// System.Text.Json; dictionaries with float keys round-trip.
using System.Text.Json;

namespace GameDevWare.Serialization
{
	public static class Json
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string SerializeToString(object value)
		{
			return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), options);
		}

		public static T Deserialize<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, options);
		}
	}
}
