/*
 * Shows one statistics entry: a header image, one of three layouts chosen by StatisticsType, and a
 * last-updated date. The layouts are a score with album and song title, a card with artist and
 * theme, or a plain count. Refresh hides all three, lets the matching helper show its own, and
 * uses the helper's result to choose between a date and a dash.
 */
using System;
using Ext.String;
using Ext.Unity3D.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Quaretra
{
	public class StatisticsCellView : View
	{
		/// <summary>
		/// A struct, so each Refresh gets its own copy; the reference fields inside can still be
		/// null.
		/// </summary>
		public struct Param
		{
			public StatisticsType type;

			public Ext.Unity3D.Cdn.WWWFile.DownloadPath headerPath;

			public int	  score;

			public Ext.Unity3D.Cdn.WWWFile.DownloadPath  albumPath;

			public string musicName;

			public CardSmallView.Param cardParam;

			public string artistName;

			public string themeName;

			public int  count;

			public System.DateTime updatedTime;
		}

		[SerializeField]
		RawImage header;

		[SerializeField]
		RectTransform recordBase;

		[SerializeField]
		Text score;

		[SerializeField]
		RectTransform albumBase;

		[SerializeField]
		RawImage album;

		[SerializeField]
		Image albumEmpty;

		[SerializeField]
		FlowTitle musicName;

		[SerializeField, Space(10)]
		RectTransform cardBase;

		[SerializeField]
		CardSmallView card;

		[SerializeField]
		FlowTitle themeName;

		[SerializeField]
		Text artistName;

		[SerializeField, Space(10)]
		RectTransform numberBase;

		[SerializeField]
		Text count;

		[SerializeField, Space(10)]
		Text updateTime;

		public void Refresh(Param param)
		{
			// タイトル
			URLsControl.SetCdnTexture(header, param.headerPath, null, null, true, true, null);

			recordBase.gameObject.SetActive(false);
			cardBase.gameObject.SetActive(false);
			numberBase.gameObject.SetActive(false);

			// Records whether the entry holds data. Only then is updatedTime shown, formatted as
			// year.month.day with a trailing dot; otherwise a dash is shown.
			bool isPlay = false;

			// Types outside these cases leave every layout hidden and isPlay false, so the date
			// shows a dash.
			switch(param.type)
			{
			case StatisticsType.BestScore:
			case StatisticsType.MostPlayedMusic:
			case StatisticsType.HighestComboCount:
				isPlay = this.RefreshRecord(param);
				break;
			case StatisticsType.HighestCardLevel:
				isPlay = this.RefreshCard(param);
				break;
			case StatisticsType.AccruePlayCount:
			case StatisticsType.AccureCardIntensify:
			case StatisticsType.AccrueFullCombo:
			case StatisticsType.AccrueSuperPerfect:
			case StatisticsType.AccrueOneMiss:
				isPlay = this.RefreshNumber(param);
				break;
			}

			// 最終更新日
			updateTime.text = isPlay ? param.updatedTime.ToString("yyyy.MM.dd.") : "-";
		}

		/// <summary>
		/// Reports data when an album path exists. Without one, the empty-album image and a dash
		/// replace the album and title, while the score is written either way.
		/// </summary>
		private bool RefreshRecord(Param param)
		{
			recordBase.gameObject.SetActive(true);
			score.text = param.score.ToCommaSeparatedStringI();

			if(param.albumPath != null)
			{
				albumEmpty.gameObject.SetActive(false);
				albumBase.gameObject.SetActive(true);

				URLsControl.SetCdnTexture(album, param.albumPath, null, null, true, true, null);

				musicName.SetText(param.musicName);
			}
			else
			{
				albumEmpty.gameObject.SetActive(true);
				albumBase.gameObject.SetActive(false);

				musicName.SetText("-");
			}

			return param.albumPath != null;
		}

		/// <summary>
		/// Reports data when cardParam is set. Otherwise the card is hidden and dashes fill the
		/// artist and theme.
		/// </summary>
		private bool RefreshCard(Param param)
		{
			cardBase.gameObject.SetActive(true);

			if(param.cardParam != null)
			{
				card.gameObject.SetActive(true);
				card.Refresh(param.cardParam);

				artistName.text = param.artistName;
				themeName.SetText(param.themeName);
			}
			else
			{
				card.gameObject.SetActive(false);

				artistName.text = "-";
				themeName.SetText("-");
			}

			return param.cardParam != null;
		}

		/// <summary>
		/// A count of 0 or less still shows its number but reports no data, so the date becomes a
		/// dash.
		/// </summary>
		private bool RefreshNumber(Param param)
		{
			numberBase.gameObject.SetActive(true);

			count.text = param.count.ToCommaSeparatedStringI();

			return 0 < param.count;
		}
	}
}
