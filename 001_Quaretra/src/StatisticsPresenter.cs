/*
 * Fetches the current user's statistics, preloads their textures, then shows them in a list popup
 * that closes the presenter when dismissed. Each non-null entry queues its textures under the
 * "Statistics" group. A single PreloadTexture call for that group then gates the opening of the
 * popup.
 */
using System;
using System.Collections.Generic;

namespace Quaretra
{
	public class StatisticsPresenter : IPresenter
	{
		protected override void OnOpen()
		{
			LoadingIndicator.Active((int)VirtualTableIndex.Get_Statistics);
			// The response code is not checked; a null list closes the presenter.
			StatisticsControl.GetStatistics(UserControl.ObjectId, (code, list) => {
				LoadingIndicator.Complete();
				if (list == null)
				{
					Close(true);
					return;
				}

				// preload texture
				for (int i = 0; i < list.Count; i++)
				{
					Statistics statistics = list[i];
					if (statistics == null)
						continue;

					statistics.Preload( "Statistics" );
				}

				LoadingIndicator.Active((int)VirtualTableIndex.StatisticsPopupPreLoading);
				PreloadControl.PreloadTexture( "Statistics", () =>{
					LoadingIndicator.Complete();
					OpenPopup(list);
				});
			});
		}

		private void OpenPopup(List<Statistics> list)
		{
			StatisticsPopup.Param param = new StatisticsPopup.Param();
			param.title = LocaleControl.GetString( (int)VirtualTableIndex.Statistics, LocaleType.Title );
			param.cellParams = new List<StatisticsCellView.Param>();
			// Null entries are skipped here as in the preload loop, so the popup gets one cell per
			// non-null statistic.
			for (int i=0; i<list.Count; i++)
			{
				Statistics item = list[i];
				if (item == null)
					continue;
				param.cellParams.Add( this.CreateParam(item) );
			}
			Popup.Open("Popup_Statistics", param, (popup, btn) =>
			{
				Close(true);
			});
		}

		private StatisticsCellView.Param CreateParam(Statistics statistics)
		{
			StatisticsCellView.Param param = new StatisticsCellView.Param();
			param.type = statistics.Type;
			param.headerPath = statistics.HeaderPath;
			param.updatedTime = statistics.UpdatedTime;
			// Score-type entries carry their count as score plus album and music name. The
			// card-level entry carries a small card view and names, and accrued counters carry
			// only the count. Any other type keeps just type, header path and update time.
			switch (statistics.Type)
			{
				case StatisticsType.BestScore:
				case StatisticsType.MostPlayedMusic:
				case StatisticsType.HighestComboCount:
					param.score = statistics.Count;
					param.albumPath = statistics.AlbumPath;
					param.musicName = statistics.MusicName;
					break;

				case StatisticsType.HighestCardLevel:
					param.cardParam = ViewControl.GetCardSmallParam(statistics.Card, false);
					param.artistName = statistics.ArtistName;
					param.themeName = statistics.ThemeName;
					break;

				case StatisticsType.AccruePlayCount:
				case StatisticsType.AccureCardIntensify:
				case StatisticsType.AccrueFullCombo:
				case StatisticsType.AccrueSuperPerfect:
				case StatisticsType.AccrueOneMiss:
					param.count = statistics.Count;
					break;
			}
			return param;
		}
	}
}
