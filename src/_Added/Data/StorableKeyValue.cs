/*
 * A stored object with one text value; copying takes the ID and name only on request, through the
 * base, and the value only from another StorableKeyValue.
 */
using Newtonsoft.Json;

// A named value kept as text in a ConfigStore.
public class StorableKeyValue : StorableObject
{
	[JsonProperty("V")]
	public string ValueStr;

	public StorableKeyValue()
	{
	}

	public StorableKeyValue(string name, string value) : base(name)
	{
		ValueStr = value;
	}

	public override void CopyFromStored(StorableObject source, bool copyIdentity = false)
	{
		base.CopyFromStored(source, copyIdentity);
		StorableKeyValue other = source as StorableKeyValue;
		if (other != null)
		{
			ValueStr = other.ValueStr;
		}
	}
}
