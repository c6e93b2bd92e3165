/*
 * Drives a two-tab selection screen: one panel shows a profile's image, texts and a select or buy
 * button, the other shows a nation's image, name and select button, and a dropdown lists artist
 * names. Initialize fills the fixed labels and the dropdown and opens the profile panel;
 * RefreshProfile and RefreshNation then fill the panels from per-item params given by the caller.
 * Taps are not acted on here but are turned into TouchEvent values passed to the base View through
 * DoEvent. The button state stored by RefreshProfile is what OnChangeProfile and OnBuy later
 * check, so RefreshProfile must run before those taps can raise ChangeProfile or Buy.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Quaretra
{
    public class ProfileSelectView : View
    {
        
        
        /// <summary>
        /// Inside this class the name View means this enum, not the base class, so
        /// SetShowView(View.ProfileView) refers to these values.
        /// </summary>
        public enum View
        {
            ProfileView = 0,
            NationView = 1,
        }
        
        /// <summary>
        /// Values the tap handlers pass to DoEvent; ArtistList also carries the dropdown index, and
        /// OnChangeProfile and OnBuy raise Unavailable when the stored button state does not allow
        /// their action.
        /// </summary>
        public enum TouchEvent
        {
            Profile = 0,
            Nation = 1,
            ChangeProfile = 2,
            ArtistList = 3,
            ChangeNation = 4,
            Buy = 5,
            Unavailable = 6,
        }
        
        /// <summary>
        /// Decides both whether RefreshProfile greys the profile image and which button it shows;
        /// RefreshNation acts only on Current and Select.
        /// </summary>
        public enum ButtonState
        {
            Current = 0,
            Select = 1,
            SelectDisable = 2,
            Buy = 3,
            Unavailable = 4,
        }
        /// <summary>
        /// Screen-wide texts given once to Initialize: names fills the dropdown, and selectText
        /// labels both select buttons.
        /// </summary>
        public class Param : System.IDisposable
        {
            public System.Collections.Generic.List<string> names;
            public string selectText;
            public string buyText;
            public string profileText;
            public string nationText;

            #region IDisposable

            /// <summary>
            /// Only clears this object's references; labels already set from it keep their text.
            /// </summary>
            public virtual void Dispose()
            {
                this.names = null;
                this.selectText = null;
                this.buyText = null;
                this.selectText = null;
                this.profileText = null;
                this.nationText = null;
            }

            #endregion
        }

        
        /// <summary>
        /// Per-profile data for RefreshProfile, where buttonState decides greying and which button
        /// appears.
        /// </summary>
        public class ProfileParam : System.IDisposable
        {
            
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath profilePath;
            
            public string artistName;
            
            public string version;
            
            public string description;
            
            public string guide;
            
            public string price;
            
            public ProfileSelectView.ButtonState buttonState;

            #region IDisposable

            /// <summary>
            /// Resets buttonState to Current, the state in which RefreshProfile shows a disabled
            /// select button.
            /// </summary>
            public virtual void Dispose()
            {
                this.profilePath = null;
                this.artistName = null;
                this.version = null;
                this.description = null;
                this.guide = null;
                this.price = null;
                this.buttonState = ProfileSelectView.ButtonState.Current;
            }

            #endregion
        }
        
        
        /// <summary>
        /// Per-nation data for RefreshNation.
        /// </summary>
        public class NationParam : System.IDisposable
        {
            
            public Ext.Unity3D.Cdn.WWWFile.DownloadPath nationPath;
            
            public string nationName;
            
            public ProfileSelectView.ButtonState buttonState;

            #region IDisposable

            public virtual void Dispose()
            {
                this.nationPath = null;
                this.nationName = null;
                this.buttonState = ProfileSelectView.ButtonState.Current;
            }

            #endregion
        }

        #region Profile

        [Header("Profile")]
        [SerializeField]
        private ProfileScrollView selectProfileScrollView; // 프로필리스트
        
        [SerializeField]
        private ProfileItemView profileItem; // 아이템내용

        [SerializeField]
        private Text artistName;

        [SerializeField]
        private Text version;

        [SerializeField]
        private Text description;

        [SerializeField]
        private Text guide;

        [SerializeField]
        private Text profileNormalText;

        [SerializeField]
        private Text profileSelectedText;

        [SerializeField]
        private GameObject profileNormal;

        [SerializeField]
        private GameObject profileSelected;

        [SerializeField]
        private ExpandButton btnProfileSelect; // 변경하기버튼

        [SerializeField]
        private ExpandButton btnBuy; // 구매버튼

        /// <summary>
        /// Holds the artist names added by Initialize; its selected index is what
        /// OnChangeArtistList reports.
        /// </summary>
        [SerializeField]
        private Dropdown dropDownList;

        [SerializeField]
        private Animation selectAnim;

        public ProfileScrollView SelectProfileScrollView
        {
            get { return this.selectProfileScrollView; }
        }

        #endregion // Profile

        #region Nation

        [Header("Nation")]
        [SerializeField]
        private NationScrollView selectNationScrollView; // 국가리스트

        [SerializeField]
        private NationItemView NationItem; // 아이템내용

        [SerializeField]
        private Text nationName;

        [SerializeField]
        private Text nationNormalText;

        [SerializeField]
        private Text nationSelectedText;

        [SerializeField]
        private GameObject nationNormal;

        [SerializeField]
        private GameObject nationSelected;
        
        [SerializeField]
        private ExpandButton btnNationSelect; // 변경하기버튼

        public NationScrollView SelectNationScrollView
        {
            get { return this.selectNationScrollView; }
        }

        #endregion // Nation

        #region GameObject

        [Header("GameObject")]
        [SerializeField]
        private GameObject profileView;

        [SerializeField]
        private GameObject nationView;

        #endregion // GameObject

        #region Buttons

        [Header("Buttons")]
        [SerializeField]
        private ExpandButton btnNation;

        #endregion // Buttons

        [SerializeField]
        private Color selectedColor;

        [SerializeField]
        private Color nonSelectedColor;

        public GameObject ProfileNormal
        {
            get { return profileNormal; }
        }

        public GameObject ProfileSelected
        {
            get { return profileSelected; }
        }

        public GameObject NationNormal
        {
            get { return nationNormal; }
        }

        public GameObject NationSelected
        {
            get { return nationSelected; }
        }

        /// <summary>
        /// Set by Initialize and by the first OnNation call respectively; nothing in this class
        /// clears them.
        /// </summary>
        private bool isProfileInitialize;
        private bool isNationInitialize;

        public bool IsProfileInitialize
        {
            get { return isProfileInitialize; }
        }

        public bool IsNationInitialize
        {
            get { return isNationInitialize; }
        }

        /// <summary>
        /// Last state given to RefreshProfile; OnChangeProfile and OnBuy compare against this
        /// value, not against which button is visible.
        /// </summary>
        private ProfileSelectView.ButtonState buttonState;

        #region QuickiAPI

        /// <summary>
        /// Needs p and p.names to be non-null. Names are appended to whatever options the dropdown
        /// already has, so calling this twice adds them twice; the first name is selected through
        /// SelectOption.
        /// </summary>
        public void Initialize(Param p)
        {
            for (var i = 0; i < p.names.Count; ++i)
            {
                this.AddItemToDropdown(p.names[i], i == 0 ? true : false);
            }

            this.btnProfileSelect.Text = p.selectText;
            this.btnNationSelect.Text = p.selectText;

            this.btnBuy.Text = p.buyText;

            this.profileNormalText.text = p.profileText;
            this.profileSelectedText.text = p.profileText;

            this.nationNormalText.text = p.nationText;
            this.nationSelectedText.text = p.nationText;

            // Always opens on the profile panel; the tab highlight objects are toggled only by
            // OnProfile and OnNation, not here.
            this.SetShowView(View.ProfileView);

            // When this config value is true, the nation tab button is hidden.
            if (ConfigControl.GetSafe(false, GameConfig.TAIWAN_IS_OPEN))
            {
                this.btnNation.gameObject.SetActive(false);
            }

            this.isProfileInitialize = true;
        }

        public void RefreshProfile(ProfileParam p)
        {
            // A null p leaves every field as it was.
            if (p == null)
            {
                return;
            }

            var profileItemParam = new ProfileItemView.Param();
            profileItemParam.imagePath = p.profilePath;
            // Greyed for Buy, SelectDisable and Unavailable, so only Current and Select show the
            // image in full.
            profileItemParam.isStencilGray = p.buttonState == ButtonState.Buy
                                    || p.buttonState == ButtonState.SelectDisable
                                    || p.buttonState == ButtonState.Unavailable
                                    ? true : false;

            this.profileItem.UpdateProfile(profileItemParam, false);

            this.artistName.text = p.artistName;
            this.version.text = p.version;
            this.description.text = p.description;
            this.guide.text = p.guide;

            this.btnBuy.Price = p.price;

            this.buttonState = p.buttonState;

            // Example: Unavailable greys the image but shows an enabled select button, so a tap
            // reaches OnChangeProfile, which raises TouchEvent.Unavailable instead of
            // ChangeProfile. Only Buy shows the buy button, and btnBuy's interactable flag is set
            // only in that case.
            switch (p.buttonState)
            {
                case ButtonState.Current:
                case ButtonState.SelectDisable:
                    this.btnBuy.gameObject.SetActive(false);
                    this.btnProfileSelect.gameObject.SetActive(true);
                    this.btnProfileSelect.interactable = false;
                    break;

                case ButtonState.Select:
                case ButtonState.Unavailable:
                    this.btnBuy.gameObject.SetActive(false);
                    this.btnProfileSelect.gameObject.SetActive(true);
                    this.btnProfileSelect.interactable = true;
                    break;

                case ButtonState.Buy:
                    this.btnBuy.gameObject.SetActive(true);
                    this.btnProfileSelect.gameObject.SetActive(false);
                    this.btnBuy.interactable = true;
                    break;
            }
        }

        public void RefreshNation(NationParam p)
        {
            if (p == null)
            {
                return;
            }

            var param = new NationItemView.Param();
            param.imagePath = p.nationPath;

            this.NationItem.UpdateNation(param, false);

            this.nationName.text = p.nationName;

            // Only Current and Select change the select button; any other state leaves its
            // interactable flag as the previous refresh set it.
            switch (p.buttonState)
            {
                case ButtonState.Current:
                    this.btnNationSelect.interactable = false;
                    break;

                case ButtonState.Select:
                    this.btnNationSelect.interactable = true;
                    break;
            }
        }

        public void PlaySelectAnim()
        {
            selectAnim.ForcePlay(true);
        }

        /// <summary>
        /// Shows one panel and hides the other; a value outside the enum changes nothing.
        /// </summary>
        public void SetShowView(View view)
        {
            switch (view)
            {
                case View.ProfileView:
                    this.profileView.SetActive(true);
                    this.nationView.SetActive(false);
                    break;

                case View.NationView:
                    this.profileView.SetActive(false);
                    this.nationView.SetActive(true);
                    break;
            }
        }

        public void AddItemToDropdown(string item, bool select = false)
        {
            this.dropDownList.options.Add(new Dropdown.OptionData(item));

            if (select == true)
            {
                this.SelectOption(item);
            }
        }

        /// <summary>
        /// Scans every option without stopping, so with duplicate texts the last match wins:
        /// options A, B, A and text A give value 2. No match leaves the value unchanged.
        /// </summary>
        public void SelectOption(string text)
        {
            var index = 0;

            foreach(var option in this.dropDownList.options)
            {
                if(option.text == text)
                {
                    this.dropDownList.value = index;
                    this.dropDownList.RefreshShownValue();
                }

                ++index;
            }
        }

        /// <summary>
        /// The index goes to the dropdown with no range check here.
        /// </summary>
        public void SetSelectOption(int index)
        {
            dropDownList.value = index;
            this.dropDownList.RefreshShownValue();
        }

        // 프로필 패널 오픈
        public void OnProfile()
        {
            // Raises the event first, then swaps the tab highlights; the visible panel itself
            // changes only through SetShowView.
            this.DoEvent(TouchEvent.Profile);

            this.profileNormal.SetActive(false);
            this.profileSelected.SetActive(true);

            this.nationNormal.SetActive(true);
            this.nationSelected.SetActive(false);
        }

        // 국가 패널 오픈
        public void OnNation()
        {
            this.DoEvent(TouchEvent.Nation);

            this.profileNormal.SetActive(true);
            this.profileSelected.SetActive(false);

            this.nationNormal.SetActive(false);
            this.nationSelected.SetActive(true);

            // Marks the nation panel as opened at least once; later calls leave the flag set.
            if (this.isNationInitialize == false)
            {
                this.isNationInitialize = true;
            }
        }

        // 프로필 변경 버튼
        public void OnChangeProfile()
        {
            // Checks the stored state, not the button: any state other than Select, Unavailable
            // included, raises TouchEvent.Unavailable.
            if (this.buttonState == ButtonState.Select)
            {
                this.DoEvent(TouchEvent.ChangeProfile);
            }
            else
            {
                this.DoEvent(TouchEvent.Unavailable);
            }
        }

        public void OnChangeNation()
        {
            this.DoEvent(TouchEvent.ChangeNation);
        }

        // 구매 버튼
        public void OnBuy()
        {
            // Works like OnChangeProfile, with Buy as the only state that raises TouchEvent.Buy.
            if (this.buttonState == ButtonState.Buy)
            {
                this.DoEvent(TouchEvent.Buy);
            }
            else
            {
                this.DoEvent(TouchEvent.Unavailable);
            }
        }

        public void OnChangeArtistList()
        {
            // The dropdown's zero-based index, which follows the order of the names added in
            // Initialize when the dropdown started empty.
            var value = this.dropDownList.value;

            this.DoEvent(TouchEvent.ArtistList, value);
        }

        public void PlaySelectSound()
        {
            Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_SMALL);
        }

        #endregion
    }
}
