/*
 * Builds and shows the theme guide for one album. OnOpen groups each Normal-type card of the album
 * from CardDataWrapper.Map by theme code. It sorts the groups by theme Index and the cards inside
 * each group by artist Index, queues their images for preload, and opens the guide popup after
 * loading. Contains finds an existing group by theme code in the same param.guideList, reached
 * through paramBuffer.
 */
namespace Quaretra
{
	using System.Collections.Generic;
	
	public class CardThemeGuidePresenter : IPresenter
	{
		public new class Param : IPresenter.Param
		{
			public Album album;
			public List<GuideInfo> guideList;
		}
		
		public class GuideInfo
		{
			public ThemeDataWrapper.Data theme;
			public List<CardDataWrapper.Data> cards;
		}
		
		// MARK: - Life Cycle
		
		public CardThemeGuidePresenter()
		{
		}
		
		// MARK: - IPresenter
		
		protected override void OnOpen()
		{
			Param param = (Param)paramBuffer;
			// A list already passed in by the caller is kept, and matching cards are added to its
			// groups.
			if(param.guideList == null) param.guideList = new List<GuideInfo>();
			
			// 가이드 리스트 생성
			Dictionary<short, CardDataWrapper.Data>.Enumerator it = CardDataWrapper.Map.GetEnumerator();
			while(it.MoveNext()) {
				CardDataWrapper.Data card = it.Current.Value;
				if(card.AlbumCode != param.album.Data.Code)	continue;	// 앨범이 다르다.
				if(card.Type != CardType.Normal) continue;				// 통상 카드가 아니다.
				
				GuideInfo info = null;
				// Contains searches linearly, so grouping costs one scan of guideList per card.
				if(Contains(card.ThemeCode, out info))
				{
					info.cards.Add(card);
				}
				else
				{
					info = new GuideInfo();
					info.theme = card.ThemeData;
					info.cards = new List<CardDataWrapper.Data>();
					info.cards.Add(card);
					param.guideList.Add(info);
				}
			}

			// 테마 순 정렬
			param.guideList.Sort((CardThemeGuidePresenter.GuideInfo l, CardThemeGuidePresenter.GuideInfo  r)=> {
				// Sorts ascending by theme Index. Equal indexes compare as 0, and List.Sort does
				// not keep their original order.
				return l.theme.Index < r.theme.Index ? -1 : l.theme.Index > r.theme.Index ? 1 : 0;
			});
			
			// 카드 순 정렬
			for(int i=0; i<param.guideList.Count; i++)
			{
				GuideInfo info = param.guideList[i];
				if(info != null)
				{
					info.cards.Sort((CardDataWrapper.Data l, CardDataWrapper.Data r)=> {
						return l.ArtistData.Index < r.ArtistData.Index ? -1 : l.ArtistData.Index > r.ArtistData.Index ? 1 : 0;
					});
				}
			}

			// 리소스 리스트 생성
			for(int i=0; i<param.guideList.Count; i++)
			{
				GuideInfo info = param.guideList[i];
				for(int j=0; j<info.cards.Count; j++)
				{
					CardDataWrapper.Data card = info.cards[j];
					PreloadControl.AddDownloadPath("CardThemeGuide", card.SmallImagePath);
					ThemeTypeDataWrapper.Data type = card.ThemeTypeSmallData;
					// The theme-type image is queued at grade N only when the card has that data,
					// matching the grade N used for each card view below.
					if(type != null) PreloadControl.AddDownloadPath("CardThemeGuide", type.GetImagePath(CardGrade.N));
				}
			}
			
			LoadingIndicator.Active(1005);
			PreloadControl.PreloadTexture("CardThemeGuide", ()=> {
				LoadingIndicator.Complete();

				CardThemeGuidePopup.Param args = new CardThemeGuidePopup.Param();
				args.title = LocaleControl.GetString(5003);
				args.btnOkText = LocaleControl.GetString(5003, LocaleType.Button, 0);
				args.albumName = param.album.Data.Name;
				args.cellParams = new List<CardThemeGuideCellView.Param>();
				for(int i=0; i<param.guideList.Count; i++)
				{
					GuideInfo info = param.guideList[i];
					
					CardThemeGuideCellView.Param app = new CardThemeGuideCellView.Param();
					app.themeName = info.theme.Name;
					app.cardParams = new List<Quaretra.CardSmallView.Param>();
					for(int j=0; j<info.cards.Count; j++)
					{
						app.cardParams.Add(ViewControl.GetCardSmallParam(info.cards[j], CardGrade.N, false));
					}
					args.cellParams.Add(app);
				}

				// Any button result closes the presenter.
				Popup.Open("Popup_Card_Theme_Guide", args, (Popup popup, Popup.Result btn)=> {
					Close(true);
				});
			});
		}
		
		// MARK: - Convert
		
		private bool Contains(short code, out GuideInfo info)
		{
			Param param = (Param)paramBuffer;
			
			// Guards against a null list so Contains also works on its own. It returns false with
			// info set to null when no group has the code.
			if(param.guideList == null) param.guideList = new List<GuideInfo>();
			for(int i=0; i<param.guideList.Count; i++)
			{
				if(param.guideList[i].theme.Code == code)
				{
					info = param.guideList[i];
					return true;
				}
			}
			
			info = null;
			return false;
		}
	}
}
