/*
 * Shows one album's detail page: album art and titles, a row of artist toggles, a theme page
 * indicator and three card sets (normal, prism and signature). Refresh first arranges the toggles
 * for the number of artists. Unless index is -1, it then reloads the album header and rebuilds the
 * toggle selection and listeners. Labels, the indicator, the theme and the cards are refreshed in
 * every case, and Left, Right and artist changes are reported through DoEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Debugging;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;


namespace Quaretra
{
	public class CardBookDetailView : View
	{
		public class Param
		{
			public WWWFile.DownloadPath albumPath;
			public string albumCategory;
			public string albumName;

			public int themeCount;
			public int themeIndex;
            public string themeName;
			public List<ArtistParam> artistParams;
            public string artistName;

            public string normalHeader;
            public List<CardBookCardCellView.Param> normalCardParams;
            public string prismHeader;
            public List<CardBookCardCellView.Param> prismCardParams;
            public string signatureHeader;
            public List<CardBookCardCellView.Param> signatureCardParams;
		}

		public class ArtistParam
		{
            public string artistName;
			public bool isNew;
		}

		[Serializable]
		public class ExpandToggle
		{
			public Toggle toggle;
            public Text label;
            public Image mark;
		}

		[Serializable]
		public class CardSetInfo
		{
			public Text header;
			public List<CardBookCardCellView> cards;
		}

		/// <summary>
		/// Holds the toggle positions for one artist count; toggleLayouts entry 0 serves three
		/// artists, entry 1 serves four, and so on.
		/// </summary>
		[Serializable]
		public class ToggleLayout
		{
			public List<Vector2> positions;

			public Vector2 this[int index]
			{
				get
				{
					return positions[index];
				}
			}

			public int Count
			{
				get
				{
					return positions.Count;
				}
			}
		}

        public enum EventType
        {
            Left,
            Right,
            Artist,
        }

		[SerializeField]
		RawImage albumImage = null;

		[SerializeField]
		Text albumCategory = null;

		[SerializeField]
		Text albumName = null;

		[SerializeField]
		Text themeName = null;

		[SerializeField]
		List<ExpandToggle> toggles = null;

		[SerializeField]
		PageIndicatorView pageIndicator = null;

		[SerializeField]
		Text artistName = null;

		[SerializeField]
		CardSetInfo normal = null;

		[SerializeField]
		CardSetInfo prism = null;

		[SerializeField]
		CardSetInfo signature = null;

		[SerializeField]
		List<ToggleLayout> toggleLayouts = null;

		[SerializeField]
		Color focusTextColor;

		[SerializeField]
		Color normalTextColor;

		//===================================================================

		public void Refresh(Param param, int index)
		{
			// Runs on every Refresh so the visible toggles follow artistParams.Count; with fewer
			// than three artists it only logs a warning and leaves the toggles as they were.
			this.SetupToggleLayout(param.artistParams.Count);

			// Passing -1 refreshes the page without touching the album header, the selected toggle
			// or the toggle listeners.
			if (index != -1)
			{
				URLsControl.SetCdnTexture(albumImage, param.albumPath);

				this.albumCategory.text = param.albumCategory;
				this.albumName.text = param.albumName;

				for(int i=0; i<this.toggles.Count; ++i)
				{
					var toggle = this.toggles[i];
					if (toggle == null) continue;

					if (i == index)
					{
					    // Only the toggle at index is switched on; the others keep their isOn
					    // state and just take the normal label colour.
					    toggle.toggle.isOn = true;
                        toggle.label.color = focusTextColor;
					}
					else
					{
                        toggle.label.color = normalTextColor;
					}

                    // Listeners are cleared before adding so that repeated Refresh calls do not
                    // stack handlers. On any change, the handler recolours every label by its isOn
                    // state and raises Artist once for each toggle that is on, passing the
                    // GameObject of the toggle this handler belongs to.
                    toggle.toggle.onValueChanged.RemoveAllListeners();
					toggle.toggle.onValueChanged.AddListener((isOn) =>
					{
                        for (int idx = 0; idx < this.toggles.Count; ++idx)
                        {
                            if (toggles[idx].toggle.isOn)
                            {
                                toggles[idx].label.color = focusTextColor;

                                this.DoEvent<EventType>(EventType.Artist, toggle.toggle.gameObject);
                            }
                            else
                            {
                                toggles[idx].label.color = normalTextColor;
                            }
                        }
					});
				}
			}

			for(int i=0; i<this.toggles.Count; ++i)
			{
				var toggle = this.toggles[i];
				if (toggle == null) continue;

				// Toggles past the artist count keep their old label and mark; when at least three
				// artists are given, SetupToggleLayout hides them.
				if (i < param.artistParams.Count)
				{
					var artistData = param.artistParams[i];
					if (artistData == null) continue;

                    toggle.label.text = artistData.artistName;
					toggle.mark.gameObject.SetActive(artistData.isNew);
				}
			}

			//상단 명함인덱스를 갱신
			this.pageIndicator.CreateDots(param.themeCount);
			this.pageIndicator.SetIndex(param.themeIndex);

			this.themeName.text = param.themeName;
			this.artistName.text = param.artistName;

            this.RefreshCardSet(this.normal, param.normalCardParams, param.normalHeader);
            this.RefreshCardSet(this.prism, param.prismCardParams, param.prismHeader);
            this.RefreshCardSet(this.signature, param.signatureCardParams, param.signatureHeader);
		}

		public void OnLeft()
		{
			this.DoEvent<EventType>(EventType.Left, null);
		}

		public void OnRight()
		{
			this.DoEvent<EventType>(EventType.Right, null);
		}

		/// <summary>
		/// Switches on the first toggle and all others off; each change fires the handlers
		/// installed by Refresh, which recolour the labels and raise Artist.
		/// </summary>
		public void OnResetToggle()
		{
			for (int i = 0; i < this.toggles.Count; ++i)
			{
                toggles[i].toggle.isOn = 0 == i ? true : false;
			}
		}

		void SetupToggleLayout(int itemCount)
		{
			if (itemCount < 3)
			{
                DebugX.LogWarning("Invalid itemCount: {0}", itemCount);
				return;
			}

			// Example: five artists need toggleLayouts entry 2, so the list must hold at least
			// three layouts, and the chosen layout needs a position for every shown toggle.
			if (toggleLayouts == null || toggleLayouts.Count <= itemCount - 3)
			{
                DebugX.LogWarning("ToggleLayouts is Null");
				return;
			}
			var layout = toggleLayouts[itemCount - 3];

			if (toggles == null || toggles.Count < 0)
			{
				return;
			}

			for(int i=0; i<toggles.Count; ++i)
			{
				var t = toggles[i];
				if (t == null) continue;

				if (i < itemCount)
				{
					t.toggle.gameObject.SetActive(true);
					t.toggle.transform.localPosition = layout[i];
				}
				else
				{
					t.toggle.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Each card view reads param at its own index, so the list needs at least as many entries
		/// as cardSet.cards; a null card or null entry is skipped and keeps its previous content.
		/// </summary>
		void RefreshCardSet(CardSetInfo cardSet, List<CardBookCardCellView.Param> param, string header)
		{
			for(int i=0; i<cardSet.cards.Count; ++i)
			{
				var card = cardSet.cards[i];
				if (card == null) continue;
                
				var p = param[i];
				if (p == null) continue;

                card.Refresh(p);
			}

            cardSet.header.text = header;
		}
	}
}
