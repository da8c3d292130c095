/*
 * Shows one language choice in a list, its data being a language identifier. The label is rebuilt
 * when data is set and on each language change registered in Awake, and clicking the entry makes
 * this language current.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LanguageOptionView : ListItemBase<string> {
    [SerializeField]
    protected TextLabel languageLabel;

    private void UpdateLanguageLabel() {
        string entryValue = default;
        entryValue = LanguageManager.Instance.GetText("Settings/Language", GetData());
        // The current language shows only its localized text; any other language shows its display
        // name followed by that text in parentheses.
        if (LanguageManager.Instance.GetCurrentLanguage() == GetData()) {
            languageLabel.SetText(entryValue);
        } else {
            string language = LanguageManager.Instance.GetDisplayName(GetData());
            languageLabel.SetText("{0} ({1})", language, entryValue);
        }
    }

    private void OnDestroy() {
        if (LocalizationService.GetInstance() != null) {
            LocalizationService.GetInstance().RemoveLanguageChangedListener(UpdateLanguageLabel);
        }
    }

    public override void SetElementData(string data, int index) {
        base.SetElementData(data, index);
        UpdateLanguageLabel();
        var currentLanguage = LanguageManager.Instance.GetCurrentLanguage();
        // Only the entry matching the current language shows its toggle on.
        advancedToggle.SetState(GetData() == currentLanguage);
    }

    protected override void Awake() {
        base.Awake();
        LanguageManager.Instance.AddLanguageChangedListener(UpdateLanguageLabel);
    }

    protected override void OnClick() {
        base.OnClick();
        LanguageManager.Instance.SetLanguage(GetData(), true);
    }
}
