/// <summary>
/// Builds and shows a data-sync conflict dialog, and links this screen's dismissal, configuration,
/// clearing and showing to other singletons. The conflict message combines two local counts and a
/// timestamp from DICPPHAPNED with up to four '@'-separated fields from OFFCPODGFOP. Any value that
/// is missing or cannot be read shows as "?". The constructor exposes the latest instance through
/// the static Instance property.
/// </summary>
public class DialogScreen : ScreenBase
{
    protected override void ShowSyncConflictDialog()
    {
        int num = AIStorageManager.Instance.Count();
        int num2 = MissionStorageHub.Instance.SumCountsViaInstance();
        string text = "?";
        // A timestamp of zero or less leaves the date as "?". A positive one is converted from
        // Unix time to local time and formatted with the localized date pattern.
        long num3 = DICPPHAPNED();
        if (num3 > 0L)
        {
            System.DateTime universalTime = UnixTimeConverter.Timestamp2Datetime(num3);
            System.DateTime dateTime = universalTime.ToLocalTime();
            text = dateTime.ToString(LocalizationService.GetInstance().Translate("Common", "DateTimeFormat"));
        }
        // A null or empty string gives a null array, so every field below stays "?". Fields are
        // read by position: 0 as is, 1 as a platform translation key, 2 as a Unix timestamp, 3 as
        // is. For example, "a@b" fills only the first two.
        string[] array = ((!StringUtil.IsNullOrEmpty(OFFCPODGFOP)) ? OFFCPODGFOP.Split('@') : null);
        int num4 = 0;
        string text2 = "?";
        if (!CollectionUtil.IsNullOrEmpty(array) && array.Length > num4)
        {
            text2 = array[num4];
        }
        num4++;
        string text3 = "?";
        if (!CollectionUtil.IsNullOrEmpty(array) && array.Length > num4)
        {
            string arg = array[num4];
            text3 = LocalizationService.GetInstance().Translate("Common/Platform", arg);
        }
        num4++;
        string text4 = "?";
        if (!CollectionUtil.IsNullOrEmpty(array) && array.Length > num4)
        {
            string s = array[num4];
            long result = 0L;
            // A value that does not parse keeps "?" instead of throwing.
            if (long.TryParse(s, out result))
            {
                System.DateTime universalTime2 = UnixTimeConverter.Timestamp2Datetime(result);
                System.DateTime dateTime2 = universalTime2.ToLocalTime();
                text4 = dateTime2.ToString(LocalizationService.GetInstance().Translate("Common", "DateTimeFormat"));
            }
        }
        num4++;
        string text5 = "?";
        if (!CollectionUtil.IsNullOrEmpty(array) && array.Length > num4)
        {
            text5 = array[num4];
        }
        num4++;
        // The template's placeholders take the arguments in this order. It differs from field
        // order: the parsed date (field 2) comes before the platform (field 1).
        string text6 = LocalizationService.GetInstance().Translate("Common", "DataSyncConflictError_Message", num.ToString(), text, text2, text4, text3, num2.ToString(), text5);
        DialogService.GetInstance().Show("Common", "DataSyncConflictError", null, null, LNOCHNEKOIL, LANJHBONOAO, true, "https://wiki.example/index.php?title=Synchronization_and_backups", UnityEngine.TextAnchor.MiddleLeft, false, DialogService.DialogStyle.AreaColumn, null, text6, null, null);
    }

    public override void DismissScreen(bool immediate = false, System.Action onComplete = null)
    {
        // Services are re-enabled before the base dismissal runs.
        MatchResultReporter.Instance.EnableServices();
        base.DismissScreen(immediate, onComplete);
    }

    protected override void ApplyBaseConfig(System.Collections.Generic.Dictionary<string, string> config)
    {
        base.ApplyBaseConfig(config);
        // The migration check runs before the main menu refreshes and the match-list times are
        // reset on four holders.
        AIStorageManager.Instance.AssertAIsMigrationsDone();
        MainMenuScreen2 mainMenuScreen = ServiceLocator.GetInstance().ShowPanel<MainMenuScreen2>();
        mainMenuScreen.RefreshOfflineButtons();
        PlayerDescriptor.Instance.ResetMatchListTime();
        PlayerRole.Current.ResetMatchListTime();
        PlayerMatchCache.Instance.ResetMatchListTime();
        MatchSelectionManager.Instance.ResetMatchListTime();
        TeamSetupScreen teamSetupScreen = ServiceLocator.GetInstance().Get<TeamSetupScreen>();
        teamSetupScreen.Refresh(true);
    }

    protected override void ClearDisplayState()
    {
        base.ClearDisplayState();
        UiVisibility.Hide(MatchController2.Instance.PlayerDataPushAnim, false, VisibilityMode.FindBotToTrack);
    }

    public override bool TryShowPanel(bool flag1 = false, bool flag2 = false, bool immediate = false, bool flag4 = false, bool flag5 = false)
    {
        // While the watcher is enabled, nothing is shown and the base method is not called.
        if (DaemonMatchWatcher.Instance.IsEnabled())
        {
            return false;
        }
        bool flag = base.TryShowPanel(flag1, flag2, immediate, flag4, flag5);
        if (flag)
        {
            // The animation is shown only when the base call succeeds. ClearDisplayState hides it
            // again.
            UiVisibility.Show(MatchController2.Instance.PlayerDataPushAnim, false, VisibilityMode.FindBotToTrack);
        }
        return flag;
    }

    public static DialogScreen Instance { get; private set; }

    public DialogScreen()
    {
        // Each construction overwrites Instance, so it refers to the most recently created screen.
        Instance = this;
    }
}
