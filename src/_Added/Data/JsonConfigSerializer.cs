/*
 * Turns values into JSON text with Newtonsoft and back. LoadFromFile takes inline JSON or a file
 * name, reads the first existing file among four candidate paths and hands its text to
 * TryDeserialize, which answers false instead of throwing.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

// JSON text of config values, and config values from JSON text or files.
public static class JsonConfigSerializer
{
	public static string CIHEHDGHNPC<T>(T value, JsonSerializerSettings settings = null)
	{
		return JsonConvert.SerializeObject(value, settings);
	}

	public static bool TryDeserialize<T>(string json, ref T value, JsonSerializerSettings settings = null)
	{
		// Null or empty text leaves value untouched and answers false.
		if (string.IsNullOrEmpty(json))
		{
			return false;
		}
		try
		{
			value = JsonConvert.DeserializeObject<T>(json, settings);
			return true;
		}
		catch (JsonException e)
		{
			// Only JSON errors are caught here, and value keeps its previous content.
			Debug.LogWarningFormat("JsonConfigSerializer > {0}", e.Message);
			return false;
		}
	}

	// Reads fileName (or fileName.json), as given or under the application's data folder
	public static bool LoadFromFile<T>(string fileName, ref T value, JsonSerializerSettings settings = null)
	{
		// Text starting with a brace is parsed as JSON itself, so callers may pass the content
		// instead of a name.
		if (fileName.TrimStart().StartsWith("{"))
		{
			return TryDeserialize(fileName, ref value, settings);
		}
		string[] candidates = { fileName, fileName + ".json", Path.Combine(Application.dataPath, fileName), Path.Combine(Application.dataPath, fileName + ".json") };
		for (int i = 0; i < candidates.Length; i++)
		{
			if (File.Exists(candidates[i]))
			{
				return TryDeserialize(File.ReadAllText(candidates[i]), ref value, settings);
			}
		}
		Debug.LogWarningFormat("JsonConfigSerializer > no file {0}", fileName);
		return false;
	}
}
