/*
 * Offers four toggle groups for automatic card selection: grade, quality, limited theme and level.
 * It fills titles, toggle labels and buttons from Param and records the chosen option of each
 * group in a public index field. OnBuild first resets the selection through
 * InventoryControl.AutoSelectDefault. The font switch is deferred by 0.05 s after start. Each
 * toggle handler reads the option index from the toggle's GameObject name.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;
using Mina.Wrapper;
using Quaretra;

public class AutoCardSelectPopup : Popup
{
    public class Param : Popup.Param
    {
        public string popupTitle;
        public string gradeSelectTitle;
        public string gradeSubTitle;
        public string cardQualityTitle;
        public string limitedThemeTitle;
        public string cardLevelTitle;

        public string[] gradeToggle;
        public string[] cardQualityToggle;
        public string cardQualitysubText;
        public string[] limitedToggle;
        public string[] cardLevelToggle;

        public string btnOK;
        public string btnCancel;
    }

    [SerializeField]
    Text[] gradeSelectToggle;

    [SerializeField]
    Text[] cardQualityToggle;

    [SerializeField]
    Text cardQualitySubText;

    [SerializeField]
    Text[] limitedThemeToggle;

    [SerializeField]
    Text[] cardLevelToggle;

    [SerializeField]
    Text gradeSelectTitle;

    [SerializeField]
    Text gradeSelectSubTitle;

    [SerializeField]
    Text cardQualityTitle;

    [SerializeField]
    Text limitedThemeTitle;

    [SerializeField]
    Text cardLevelTitle;

    /// <summary>
    /// Each index starts at 0 and changes only when a toggle in its group turns on.
    /// </summary>
    public int gradeSelectIndex = 0;
    public int cardQualityIndex = 0;
    public int limitedThemeIndex = 0;
    public int cardLevelIndex = 0;

    protected override void OnBuild()
    {
        base.OnBuild();

        InventoryControl.AutoSelectDefault();

        var param = paramBuffer as Param;

        title.text = param.popupTitle;
        gradeSelectTitle.text = param.gradeSelectTitle;
        gradeSelectSubTitle.text = param.gradeSubTitle;
        cardQualityTitle.text = param.cardQualityTitle;
        limitedThemeTitle.text = param.limitedThemeTitle;
        cardLevelTitle.text = param.cardLevelTitle;

        // Param.gradeToggle needs at least three entries, and the quality, level and limited
        // arrays at least two each, or these assignments throw IndexOutOfRangeException.
        gradeSelectToggle[0].text = param.gradeToggle[0];
        gradeSelectToggle[1].text = param.gradeToggle[1];
        gradeSelectToggle[2].text = param.gradeToggle[2];

        cardQualityToggle[0].text = param.cardQualityToggle[0];
        cardQualityToggle[1].text = param.cardQualityToggle[1];
        cardQualitySubText.text = param.cardQualitysubText;

        cardLevelToggle[0].text = param.cardLevelToggle[0];
        cardLevelToggle[1].text = param.cardLevelToggle[1];

        limitedThemeToggle[0].text = param.limitedToggle[0];
        limitedThemeToggle[1].text = param.limitedToggle[1];

        btnOk.Text = param.btnOK;
        btnCancel.Text = param.btnCancel;

        title.gameObject.SetActive(true);
        btnOk.gameObject.SetActive(true);
        btnCancel.gameObject.SetActive(true);
    }

    /// <summary>
    /// The empty override means the base class's OnAwake does not run for this popup.
    /// </summary>
    protected override void OnAwake()
    { }

    protected override void OnStart()
    {
        Invoke("TodoOnStart", 0.05f);
    }

    void TodoOnStart()
    {
        Startup.SwitchFontToMatchLangaugeSetting(true);
    }

    public void OnGradeSelect(Toggle toggle)
    {
        // Acting only on the toggle that turns on means the one being switched off in the same
        // group neither plays a sound nor overwrites the index.
        if (true == toggle.isOn)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            // The toggle's name must be an integer, such as "2" for index 2; any other name makes
            // int.Parse throw.
            gradeSelectIndex = int.Parse(toggle.name);
        }
    }

    public void OnCardQuality(Toggle toggle)
    {
        if (true == toggle.isOn)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            cardQualityIndex = int.Parse(toggle.name);
        }
    }

    public void OnLimitedTheme(Toggle toggle)
    {
        if (true == toggle.isOn)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            limitedThemeIndex = int.Parse(toggle.name);
        }
    }

    public void OnCardLevel(Toggle toggle)
    {
        if (true == toggle.isOn)
        {
            SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);

            cardLevelIndex = int.Parse(toggle.name);
        }
    }
}
