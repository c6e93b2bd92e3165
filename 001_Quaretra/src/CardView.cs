/*
 * Draws a card from a Param: the photo, badge, prism overlay and grade come from CDN paths or
 * local sprites, and SetLevel draws the level digits tinted by grade. Callers take the reusable
 * Param from GetParam, fill it and pass it to Refresh. Refresh stores the Param and redraws
 * through the overridable OnRefresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;


namespace Quaretra
{
	public class CardView : View
	{
		[SerializeField]
		protected RawImage rawImagePrism = null;

		[SerializeField]
		protected Image imagePrism = null;

		[SerializeField]
		protected RawImage photo = null;

		[SerializeField]
		protected RawImage rawImageSign = null;

		[SerializeField]
		protected Image imageSign = null;

		[SerializeField]
		protected RawImage grade = null;

		[SerializeField]
		protected Texture2D gradeNone = null;

		[SerializeField]
		protected NumberBox levelStroke = null;

		[SerializeField]
		protected NumberBox level = null;

		[SerializeField]
		protected List<Color32> levelColors = null;

		[SerializeField]
		protected Color32 levelCoverColor;


		public bool GradeVisible
		{
			get
			{
				if (grade != null) return grade.gameObject.activeSelf;
				return false;
			}
			set
			{
				if (grade != null) grade.gameObject.SetActive(value);
			}
		}

		protected Param paramBuffer = null;

		/// <summary>
		/// Every call returns the same buffered instance after Dispose resets it, so a caller
		/// should not hold an earlier result and expect it to stay unchanged. Dispose leaves the
		/// sprites, the prism and badge numbers and the server-data flags alone, so those carry
		/// over from the last use.
		/// </summary>
		public Param GetParam()
		{
			if (paramBuffer == null)
			{
				paramBuffer = new Param();
			}
			paramBuffer.Dispose();
			return paramBuffer;
		}

		public void Refresh(Param p)
		{
			// The passed Param becomes the buffer, so a later GetParam hands back this same object
			// and resets it.
			paramBuffer = p;
			this.OnRefresh();
		}

		public virtual void SetLevel(int level, CardGrade grade, bool isCover)
		{
			if (0 < level)
			{
				// levelColors holds the grade colours first and the cover colours five entries
				// later: grade value 2 uses entry 2, or entry 7 when isCover is set. A grade value
				// that is not below the list count leaves the digits unchanged.
				int index = (int)grade;
				if (index < levelColors.Count)
				{
					index += isCover ? 5 : 0;
					var color = levelColors[index];

					levelStroke.gameObject.SetActive(true);
					levelStroke.SelectedSign = 0;
					levelStroke.SelectedSignObject.color = color;
					levelStroke.Value = (uint)level;

					this.level.gameObject.SetActive(true);
					this.level.SelectedSign = 0;
					this.level.Value = (uint)level;

					// The stroke digits and sign all take the grade colour; the main digits and
					// sign are white, or levelCoverColor when covered.
					for (int i = 0; i < levelStroke.ValueCount; ++i)
					{
						var graphic = levelStroke.Elements[i];
						if (graphic == null) continue;
						graphic.color = color;
					}

					for (int i = 0; i < this.level.ValueCount; i++)
					{
						var graphic = this.level.Elements[i];
						if (graphic == null) continue;

						if (isCover)
						{
							graphic.color = levelCoverColor;
							this.level.SelectedSignObject.color = levelCoverColor;
						}
						else
						{
							this.level.SelectedSignObject.color = graphic.color = Color.white;
						}
					}
				}
			}
			else
			{
				// A level of zero or less hides both number boxes.
				levelStroke.gameObject.SetActive(false);
				this.level.gameObject.SetActive(false);
			}
		}

		protected virtual void OnRefresh()
		{
		    var p = this.paramBuffer;
            if (p == null) return;

            if (p.photoPath != null)
            {
                this.photo.gameObject.SetActive(true);
                URLsControl.SetCdnTexture(this.photo, p.photoPath, null, null, false);
            }
            else this.photo.gameObject.SetActive(false);

            if (p.signPath != null)
            {
				// With server data, the CDN result decides what shows: the raw image on success,
				// otherwise badgeSprite.
				if (p.badgeServerDataUse)
				{
					URLsControl.SetCdnTexture(rawImageSign, p.signPath, null, (s)=>
					{
						if(s)
						{
							this.rawImageSign.gameObject.SetActive(true);
							this.imageSign.gameObject.SetActive(false);
						}
						else
						{
							this.imageSign.gameObject.SetActive(true);
							this.imageSign.sprite = p.badgeSprite;
                            this.rawImageSign.gameObject.SetActive(false);
						}
					});
				}
				else
				{
					// Without server data, a local sprite is preferred, and the CDN path is loaded
					// only when no sprite is set.
					if (p.badgeSprite != null)
					{
						this.imageSign.gameObject.SetActive(true);
						this.imageSign.sprite = p.badgeSprite;
						this.rawImageSign.gameObject.SetActive(false);
					}
					else
					{
						this.rawImageSign.gameObject.SetActive(true);
						URLsControl.SetCdnTexture(this.rawImageSign, p.signPath, null, null, false);
						this.imageSign.gameObject.SetActive(false);
					}
				}
            }
            else
            {
                this.rawImageSign.gameObject.SetActive(false);
                this.imageSign.gameObject.SetActive(false);
            }

            if (p.prismPath != null)
            {
				if (p.prismServerDataUse)
				{
					// The raw prism image is switched on before loading, and a failed load falls
					// back to prismSprite.
					this.rawImagePrism.gameObject.SetActive(true);
					URLsControl.SetCdnTexture(this.rawImagePrism, p.prismPath, null, (s) =>
					{
						if(s)
						{
							this.imagePrism.gameObject.SetActive(false);
						}
						else
						{
							this.imagePrism.gameObject.SetActive(true);
							this.imagePrism.sprite = p.prismSprite;
							this.rawImagePrism.gameObject.SetActive(false);
						}
					});
				}
				else
				{
					if (p.prismSprite != null)
					{
						this.imagePrism.gameObject.SetActive(true);
						this.imagePrism.sprite = p.prismSprite;
						this.rawImagePrism.gameObject.SetActive(false);
					}
					else
					{
						this.rawImagePrism.gameObject.SetActive(true);
						URLsControl.SetCdnTexture(this.rawImagePrism, p.prismPath, null, null, false);
						this.imagePrism.gameObject.SetActive(false);
					}
				}
            }
            else
            {
                this.rawImagePrism.gameObject.SetActive(false);
                this.imagePrism.gameObject.SetActive(false);
            }

            if (p.useGrade)
            {
                this.GradeVisible = true;
                if (p.gradePath != null)
                {
                    // gradeNone is passed along with the path; when there is no path, gradeNone
                    // becomes the texture at its native size.
                    URLsControl.SetCdnTexture(this.grade, p.gradePath, this.gradeNone);
                }
                else
                {
                    this.grade.texture = this.gradeNone;
                    this.grade.SetNativeSize();
                }
            }
            else this.GradeVisible = false;
		}

		/// <summary>
		/// Display data for one card; Dispose resets it so that GetParam can reuse it, rather than
		/// freeing any resources.
		/// </summary>
		public class Param : IDisposable
		{
			public bool useGrade = true;

			public WWWFile.DownloadPath photoPath;
			public WWWFile.DownloadPath signPath;
			public WWWFile.DownloadPath gradePath;
			public WWWFile.DownloadPath prismPath;
            public int prism;
            public int badge;
			public bool prismServerDataUse;
			public bool badgeServerDataUse;
			public Sprite prismSprite;
			public Sprite badgeSprite;

            public bool isPrism;

            public CardGrade grade = CardGrade.N;
            public int level;


			virtual public void Dispose()
			{
				this.photoPath = null;
				this.signPath = null;
				this.gradePath = null;
				this.prismPath = null;

				this.useGrade = true;
				this.isPrism = false;

				this.grade = CardGrade.N;
				this.level = 0;
			}
		}
	}
}
