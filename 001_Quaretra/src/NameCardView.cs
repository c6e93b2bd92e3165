/*
 * Shows a player's name card. A Param bag carries the images, texts, level and card data, and
 * Refresh copies it onto the serialized UI parts. Images are loaded through
 * URLsControl.SetCdnTexture, and some parts are hidden when their data is null. A separate on/off
 * flag decides whether the embedded card's effect should be visible, and the effect methods
 * consult it. Refresh hides the effect without changing that flag, so a later ShowCardEffect can
 * bring the effect back.
 */
using System;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;


namespace Quaretra
{
	/// <summary>
	/// 名刺のデザイン到達点
	/// </summary>
	public class NameCardView : View
	{

		/// <summary>
		/// Plain data for one Refresh call. A null profileImage, card, bestScoreAlbumImage or
		/// mostPlayAlbumImage makes Refresh hide the matching parts instead of loading them.
		/// </summary>
		public class Param : IDisposable
		{
			// 名刺デザイン
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath profileImage;

			/// <summary>
			/// Shown or hidden together with profileImage, not by its own null check.
			/// </summary>
			public Ext.Unity3D.Cdn.WWWFile.DownloadPath nameImage;

			public Ext.Unity3D.Cdn.WWWFile.DownloadPath signatureImage;

			public string nickname;

			public string userTitle;

			public string condition;

			/// <summary>
			/// Passed as the first argument of userLevel.SetData, with level as the second.
			/// </summary>
			public short levelIcon;

			public short level;

			public Ext.Unity3D.Cdn.WWWFile.DownloadPath nationImage;

			public string nation;

			public CardLargeView.Param card;

			public string bestCardName;

			public string bestCardGrade;

			public Ext.Unity3D.Cdn.WWWFile.DownloadPath bestScoreAlbumImage;

			public string bestScoreTitle;

			public string bestScoreScore;

			public Ext.Unity3D.Cdn.WWWFile.DownloadPath mostPlayAlbumImage;

			public string mostPlayTitle;

			public string mostPlayCount;

			/// <summary>
			/// 破棄
			/// 封入した物に関してはDispose化が出来ないので、Nullを代入します
			/// </summary>
			public void Dispose()
			{
				// Dispose does not reset level, and levelIcon is a short, so it is set to 0
				// because it cannot be null.
				profileImage          = null;

				nameImage             = null;

				signatureImage        = null;

				nickname              = null;

				userTitle             = null;

				condition             = null;

				levelIcon             = 0;

				nationImage           = null;

				nation                = null;

				card                  = null;

				bestCardName          = null;

				bestCardGrade         = null;

				bestScoreAlbumImage   = null;

				bestScoreTitle        = null;

				bestScoreScore        = null;

				mostPlayAlbumImage    = null;

				mostPlayTitle         = null;

				mostPlayCount         = null;
			}
		};

		// 名刺デザイン
		[SerializeField, Space(10)]
		RawImage profileImage;

		[SerializeField]
		RawImage nameImage;

		[SerializeField]
		RawImage signatureImage;

		[SerializeField]
		Text nickname;

		[SerializeField]
		Text userTitle;

		[SerializeField]
		Text condition;

		[SerializeField, Space(10)]
		Image levelImage;

		[SerializeField, Space(0)]
		SpritesComponent levelSprites;

		[SerializeField, Space(10)]
		RawImage nationImage;

		[SerializeField]
		Text nation;

        [SerializeField, Space(10)]
        CardLargeView card;
        
		[SerializeField, Space(10)]
		Text bestCardName;
		[SerializeField]
		Text bestCardGrade;

		[SerializeField, Space(10)]
		RawImage bestScoreImage;
		[SerializeField]
		Text bestScoreTitle;
		[SerializeField]
		Text bestScoreScore;

		[SerializeField, Space(10)]
		RawImage mostPlayImage;
		[SerializeField]
		Text mostPlayTitle;
		[SerializeField]
		Text mostPlayCount;

        [SerializeField, Space(10)]
        UserLevelView userLevel;

        [SerializeField, Space(10)]
        GameObject BackLayout;

        /// <summary>
        /// Toggle that decides whether the card effect should be visible. Only ControlCardEffect
        /// changes it, and ShowCardEffect and HideCardEffect read it.
        /// </summary>
        bool isReverse = false;

		#region CardEffect

        /// <summary>
        /// Starts with the effect hidden to match the toggle's initial false.
        /// </summary>
        public void Awake()
        {
            this.card.HideEffect();
        }

        /// <summary>
        /// Flips the toggle and applies it at once: the first call shows the effect, the second
        /// hides it, and so on.
        /// </summary>
        public void ControlCardEffect()
        {
            this.isReverse = !this.isReverse;

            if(this.isReverse)
            {
                this.card.ShowEffect();
            }
            else
            {
                this.card.HideEffect();
            }
        }

        /// <summary>
        /// Does nothing while the toggle is off, so it never shows an effect that ControlCardEffect
        /// turned off.
        /// </summary>
        public void ShowCardEffect()
        {
            if( this.isReverse )
            {
                this.card.ShowEffect();
            }
        }

        /// <summary>
        /// Hides only while the toggle is on and leaves the toggle unchanged, so a later
        /// ShowCardEffect can show the effect again.
        /// </summary>
        public void HideCardEffect()
        {
            if(this.isReverse)
            {
                this.card.HideEffect();
            }
        }

        /// <summary>
        /// Hides the effect regardless of the toggle and leaves the toggle as it is.
        /// </summary>
        public void ForceHideCardEffect()
        {
            this.card.HideEffect();
        }

		#endregion

		/// <summary>
		/// p must not be null, since its fields are read without a check.
		/// </summary>
		public void Refresh(Param p)
		{
            // カードエフェクト
            this.card.HideEffect();

			// プロフィール画像
			if(p.profileImage != null)
			{
				// The name and signature images are shown and loaded together with the profile
				// image, so all three depend on profileImage alone.
				this.profileImage.gameObject.SetActive(true);
				this.nameImage.gameObject.SetActive(true);
				this.signatureImage.gameObject.SetActive(true);

				URLsControl.SetCdnTexture(this.profileImage, p.profileImage, null, null, false, true, null);
				URLsControl.SetCdnTexture(this.nameImage, p.nameImage, null, null, false, true, null);
				URLsControl.SetCdnTexture(this.signatureImage, p.signatureImage, null, null, false, true, null);
			}
			else
			{
				// Hiding only deactivates the objects; a texture loaded by an earlier Refresh
				// stays assigned but is not visible.
				this.profileImage.gameObject.SetActive(false);
				this.nameImage.gameObject.SetActive(false);
				this.signatureImage.gameObject.SetActive(false);
			}

			// ユーザー情報
			this.nickname.text  = p.nickname;
			this.userTitle.text = p.userTitle;
			this.condition.text = p.condition;
            this.userLevel.SetData(p.levelIcon, p.level, string.Empty);

			// 国情報
			this.nationImage.gameObject.SetActive(false);
			this.nation.text = string.Empty;

            // ユーザーカード
            if(p.card != null)
            {
                // A null card hides the whole card view; otherwise the card view is refreshed from
                // p.card.
                this.card.gameObject.SetActive(true);
                this.card.Refresh(p.card);
            }
            else
            {
                this.card.gameObject.SetActive(false);
            }

			// ベストカード
			this.bestCardName.text  = p.bestCardName;
			this.bestCardGrade.text = p.bestCardGrade;

			// ベストスコア
			if(p.bestScoreAlbumImage != null)
			{
				// The best score and most played sections follow one pattern: the album image is
				// shown only when a path exists, while the title and value texts are written
				// either way.
				this.bestScoreImage.gameObject.SetActive(true);

				URLsControl.SetCdnTexture(this.bestScoreImage, p.bestScoreAlbumImage, null, null, false, true, null);
			}
			else
			{
				this.bestScoreImage.gameObject.SetActive(false);
			}

			this.bestScoreTitle.text = p.bestScoreTitle;
			this.bestScoreScore.text = p.bestScoreScore;

			// 最多プレイ
			if(p.mostPlayAlbumImage != null)
			{
				this.mostPlayImage.gameObject.SetActive(true);

				URLsControl.SetCdnTexture(this.mostPlayImage, p.mostPlayAlbumImage, null, null, false, true, null);
			}
			else
			{
				this.mostPlayImage.gameObject.SetActive(false);
			}

			this.mostPlayTitle.text = p.mostPlayTitle;
			this.mostPlayCount.text = p.mostPlayCount;
		}
	}
}
