/*
 * Keeps the supported languages with their local display names and decides when to switch language
 * automatically. ApplyUsingLanguage adopts the device language only until the player picks one:
 * SetLanguage with userChoice true increments the ULCC stat, and after that the automatic switch
 * stops. A user choice outside the supported list may raise a one-time disclaimer, whose callback
 * reverts to the last supported language and refreshes the settings screen if it is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class LanguageManager : LanguageManagerBase
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static LanguageManager instance;
  public const string LanguageSetFlagKey = "ULCC";
  public const string LocalizedKeyFormat = "WLD_{0}";
  [SerializeField]
  private List<string> supportedLanguages;
  [SerializeField]
  private string[] languageLocalNames;

  public override List<string> GetLanguageList() => this.supportedLanguages;

  public bool IsLanguageAvailable(string language) => this.supportedLanguages.Contains(language);

  public LanguageManager() => Instance = this;

  public override List<string> GetLanguageOptions() => this.supportedLanguages;

  public static LanguageManager Instance
  {
    get => LanguageManager.instance;
    private set => LanguageManager.instance = value;
  }

  public void ApplyUsingLanguage()
  {
    // A positive ULCC value means the player has already chosen a language, so the device language
    // is no longer applied.
    if (DeviceReporter.Instance.GetInt(LanguageManager.LanguageSetFlagKey, 0) > 0)
      return;
    string currentLanguage = Instance.GetCurrentLanguage();
    string deviceLanguage = LanguagePreferences.GetSystemLanguageName(false);
    if (!(deviceLanguage != currentLanguage) || !Instance.IsLanguageAvailable(deviceLanguage))
      return;
    Debug.LogFormat("Using {0}!", (object) deviceLanguage);
    // Passing false keeps this automatic switch from counting as a user choice, so it neither
    // shows the disclaimer nor sets the ULCC flag.
    Instance.SetLanguage(deviceLanguage, false);
  }

  public string GetDisplayName(string language)
  {
    // The two serialized lists are matched by position, so with three languages but only two local
    // names, the third language falls back to its own code.
    int index = this.supportedLanguages.IndexOf(language);
    if (CollectionUtil.IsInIndex((ICollection) this.supportedLanguages, index) && CollectionUtil.IsInIndex<string>(this.languageLocalNames, index))
      return this.languageLocalNames[index];
    Debug.LogWarningFormat("Unable to find display name for {0}!", (object) language);
    return language;
  }

  public void ShowWipDisclaimer(string language)
  {
    // For an unsupported language such as fr, the stat key is WLD_fr, and the dialog opens only
    // when that stat check returns false.
    if (this.IsLanguageAvailable(language) || DeviceReporter.Instance.CheckAndIncrementStat(string.Format(LanguageManager.LocalizedKeyFormat, (object) language), 1, true))
      return;
    DialogService.GetInstance().Show("Common", "WIPLanguageDisclaimer", (string) null, (string[]) null, (Action) null, new Action(this.RevertToDefaultLanguage), true, (string) null, TextAnchor.MiddleCenter, false, DialogService.DialogStyle.NoButton, (string) null, (string) null, (string) null, (string) null);
  }

  public override List<string> GetAvailableLanguages() => this.supportedLanguages;

  private void RevertToDefaultLanguage()
  {
    if (CollectionUtil.IsNullOrEmpty((ICollection) this.supportedLanguages))
      return;
    // Reverts to the last entry of the supported list, with userChoice false so that no disclaimer
    // or ULCC increment follows.
    this.SetLanguage(CollectionUtil.LastOrDefault<string>(this.supportedLanguages, (string) null), false);
    AudioAndGameSettingsScreen settingsScreen = ServiceLocator2.GetInstance().Get<AudioAndGameSettingsScreen>();
    if (!settingsScreen.IsVisible())
      return;
    settingsScreen.RefreshLanguageList();
  }

  public override void SetLanguage(string language, bool userChoice = true)
  {
    base.SetLanguage(language, userChoice);
    if (!userChoice)
      return;
    this.ShowWipDisclaimer(language);
    // This runs after the base call and the disclaimer, and it marks that a user choice was made,
    // which blocks later automatic switches.
    DeviceReporter.Instance.CheckAndIncrementStat(LanguageManager.LanguageSetFlagKey, 1, true);
  }

  public override List<string> GetLanguageChoices() => this.supportedLanguages;

  public override List<string> GetLanguageNames() => this.supportedLanguages;
}
