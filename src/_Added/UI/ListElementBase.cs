// A tooltip trigger whose text is set from code (the buttons of the list elements)
public class ListElementBase : LocalizedTooltipBase
{
	string text;

	public void SetText(string text)
	{
		this.text = text;
	}

	public virtual string GetTooltipText()
	{
		return text;
	}

	public virtual string GetDetailedTooltipText()
	{
		return null;
	}

	public override string GetDisplayText()
	{
		return GetTooltipText();
	}

	public override string GetDetailText()
	{
		return GetDetailedTooltipText();
	}
}
