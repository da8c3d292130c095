// The extras and options screen of the main menu (shown and refreshed as the other menu screens); its visits are counted, for the main menu's "new" tag
public class OptionsMenu : HeaderFooterScene
{
	protected override void OnBeforeShow()
	{
		base.OnBeforeShow();
		LocalizationKeyProvider.Instance.IncrementStat(LocalizationKeyProvider.EquipSheetSummary, 1, true);
	}
}
