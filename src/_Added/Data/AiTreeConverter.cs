using System;

// Writes and reads AIs (AiBehaviorTree) through their [JsonProperty] members only, like AiNodeConverter.
public class AiTreeConverter : AiNodeConverter
{
	public override bool CanConvert(Type objectType)
	{
		return typeof(AiBehaviorTree).IsAssignableFrom(objectType);
	}
}
