/*
 * Keeps a repository's objects as one JSON file, named after its sync key, in the persistent data
 * folder. Start loads it through CheckSettingsOnStart; Export and Import move the raw text for the
 * player-data sync, while LoadItems and SaveItems parse and write it with the shared serializer
 * settings.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

// A repository kept in a JSON file of the persistent data folder (fileName; the type's name when left empty)
public abstract class ObjectManagerBase<T> : Initializer<T>, ISyncedStore where T : StorableObject
{
	[SerializeField]
	protected string fileName;

	private JsonSerializerSettings serializerSettings;

	protected JsonSerializerSettings SerializerSettings
	{
		get
		{
			// Built on first use; RegisterConverters runs after the field is set, so overrides can
			// change it, but an override that skips the base call loses the null-skipping.
			if (serializerSettings == null)
			{
				serializerSettings = new JsonSerializerSettings();
				RegisterConverters();
			}
			return serializerSettings;
		}
	}

	protected virtual void RegisterConverters()
	{
		serializerSettings.NullValueHandling = NullValueHandling.Ignore;
	}

	protected virtual void Start()
	{
		CheckSettingsOnStart();
	}

	protected virtual void CheckSettingsOnStart()
	{
		EnsureLoaded();
	}

	protected string GetFilePath()
	{
		return Path.Combine(Application.persistentDataPath, GetSyncKey() + ".json");
	}

	public string GetSyncKey() { return string.IsNullOrEmpty(fileName) ? GetType().Name : fileName; }

	public string Export()
	{
		return File.Exists(GetFilePath()) ? File.ReadAllText(GetFilePath()) : null;
	}

	public void Import(string data)
	{
		Write(data);
		Load();
	}

	void Write(string json)
	{
		// Creates the folder first so the write does not fail when it is missing.
		Directory.CreateDirectory(Path.GetDirectoryName(GetFilePath()));
		File.WriteAllText(GetFilePath(), json);
	}

	protected override List<T> LoadItems()
	{
		List<T> items = null;
		string json = Export();
		// No file quietly gives an empty list; an unreadable file is logged and also gives an
		// empty list.
		if (json != null && !Deserialize(json, ref items))
		{
			Debug.LogErrorFormat("{0} > unreadable {1}", name, GetFilePath());
		}
		return items ?? new List<T>();
	}

	protected override void SaveItems()
	{
		Write(JsonConvert.SerializeObject(loadedObjects, SerializerSettings));
	}

	public bool Deserialize<T2>(string json, ref T2 value)
	{
		try
		{
			value = JsonConvert.DeserializeObject<T2>(json, SerializerSettings);
			return true;
		}
		catch (JsonException e)
		{
			Debug.LogWarningFormat("{0} > {1}", name, e.Message);
			return false;
		}
	}
}
