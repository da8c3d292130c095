/*
 * A Newtonsoft JsonConverter for AINode types that writes and reads only members carrying
 * JsonPropertyAttribute. Those members are found by reflection on each call through
 * GetJsonMembers. WriteJson emits one JSON property per readable member. ReadJson fills an
 * existing or newly created instance from the matching properties and leaves members absent from
 * the JSON unchanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// Writes and reads AI nodes through their [JsonProperty] members only (their other public members are editor state that must not be saved).
public class AiNodeConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return typeof(AINode).IsAssignableFrom(objectType);
	}

	public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
	{
		writer.WriteStartObject();
		foreach (KeyValuePair<string, MemberInfo> member in GetJsonMembers(value.GetType()))
		{
			PropertyInfo property = member.Value as PropertyInfo;
			// A property without a getter is skipped on write, since there is no value to emit.
			if (property != null && !property.CanRead)
			{
				continue;
			}
			writer.WritePropertyName(member.Key);
			serializer.Serialize(writer, property != null ? property.GetValue(value) : ((FieldInfo)member.Value).GetValue(value));
		}
		writer.WriteEndObject();
	}

	public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
		{
			return null;
		}
		JObject json = JObject.Load(reader);
		// An existingValue is filled in place. Otherwise Activator.CreateInstance needs objectType
		// to have a public parameterless constructor, or the call throws.
		object result = existingValue ?? Activator.CreateInstance(objectType);
		foreach (KeyValuePair<string, MemberInfo> member in GetJsonMembers(objectType))
		{
			JToken token;
			if (!json.TryGetValue(member.Key, out token))
			{
				continue;
			}
			PropertyInfo property = member.Value as PropertyInfo;
			if (property != null)
			{
				// A property without a setter is skipped silently on read, so its JSON value is
				// dropped.
				if (property.CanWrite)
				{
					property.SetValue(result, token.ToObject(property.PropertyType, serializer));
				}
			}
			else
			{
				FieldInfo field = (FieldInfo)member.Value;
				field.SetValue(result, token.ToObject(field.FieldType, serializer));
			}
		}
		return result;
	}

	private static List<KeyValuePair<string, MemberInfo>> GetJsonMembers(Type type)
	{
		List<KeyValuePair<string, MemberInfo>> members = new List<KeyValuePair<string, MemberInfo>>();
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (MemberInfo member in type.GetMembers(flags))
		{
			if (member.MemberType != MemberTypes.Field && member.MemberType != MemberTypes.Property)
			{
				continue;
			}
			JsonPropertyAttribute attribute = member.GetCustomAttribute<JsonPropertyAttribute>(true);
			if (attribute != null)
			{
				// The JSON key is the attribute's PropertyName when set, else the member name.
				// Because NonPublic is included and inherited attributes are honoured, private
				// members marked with the attribute are saved too.
				members.Add(new KeyValuePair<string, MemberInfo>(attribute.PropertyName ?? member.Name, member));
			}
		}
		return members;
	}
}
