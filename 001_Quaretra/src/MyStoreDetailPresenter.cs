/*
 * Opens the detail popup for one item of MyStoreControl.StoreData, chosen by the index in the
 * opening parameter. The texts depend on the item's goods type. Random boxes get fixed locale
 * texts. Cards get album, theme and artist names plus type and grade words inserted into the
 * item's description template. Card packs show the item description as the album title. Common
 * texts are then added, and the popup opens; OK plays a sound and closes it, and any other result
 * plays the cancel sound.
 */
namespace Quaretra
{
	using System;
	using Mina.Wrapper;
	
	public class MyStoreDetailPresenter : IPresenter 
	{
		public class Param : IPresenter.Param
		{
			public int itemIndex;
		}
		
		public MyStoreDetailPresenter ()
		{
			
		}
		
		protected override void OnOpen ()
		{
			base.OnOpen ();
			
			MyStoreDetailPresenter.Param curParam = (MyStoreDetailPresenter.Param)this.paramBuffer;
			
			MyStoreDetailPopup.Param detailParam = new MyStoreDetailPopup.Param ();
			
			// itemIndex must be a valid index into StoreData.
			MyStoreControl.Data data = MyStoreControl.StoreData [curParam.itemIndex];
			
			switch (((GoodsType)data.data.goodsType))
			{
			case GoodsType.RandomBox:
				detailParam.randomBoxTitleText = LocaleControl.GetString(20404138L);
				detailParam.randomBoxMessage = LocaleControl.GetString(20404139L);
				break;
			case GoodsType.Card:
				// A card item without cardID leaves every card text empty.
				if (data.data.cardID.HasValue)
				{
					detailParam.cardID = data.data.cardID.Value;
					detailParam.code = data.data.myStoreDataCode;
					MyStoreDataWrapper.Data currentData = MyStoreDataWrapper.GetData (detailParam.code);
					CardDataWrapper.Data cardData = CardDataWrapper.GetData (detailParam.cardID);

					detailParam.albumTitleText = cardData.AlbumData.Name; 
					detailParam.themeTitleText = cardData.ThemeData.Name;
					detailParam.moreInfoText = cardData.ArtistData.Name;
						
					string cardType = string.Empty;
					string cardGrae = string.Empty;
						
					// Normal cards fill the template with four arguments; Prism and Sign fill it
					// with five, the type word placed before the grade.
					switch ((CardType)currentData.Type)
					{
					case CardType.Normal: 
							cardGrae = GetCardGradeText (currentData); 
							detailParam.message = string.Format (LocaleControl.GetString (currentData.DescLocale), detailParam.albumTitleText, detailParam.themeTitleText, detailParam.moreInfoText, cardGrae);
						break;
					case CardType.Prism: 
					case CardType.Sign: 
							cardType = GetCardTypeText (currentData);
							cardGrae = GetCardGradeText (currentData);
							
							detailParam.message = string.Format (LocaleControl.GetString (currentData.DescLocale), detailParam.albumTitleText, detailParam.themeTitleText, detailParam.moreInfoText, cardType, cardGrae);
						break;
					}
				}
				break;
			case GoodsType.CardPack:
				detailParam.albumTitleText = LocaleControl.GetString(data.item.DescLocale);
				break;
			}


			detailParam.timeInfoText = LocaleControl.GetString(20404106L);
			detailParam.title = LocaleControl.GetString (6208L, LocaleType.Title, 0);
			detailParam.btnOkText = LocaleControl.GetString(6208L, LocaleType.Button, 0);

			detailParam.timeLimitedText = LocaleControl.GetString(20404110L);
			detailParam.itemIndex = data.data.goodsType;

			Popup.Open ("Popup_MyShop_Detail", detailParam, delegate (Popup pop, Popup.Result btn) {
				if(btn.isOk)
				{
					SoundFx.Play (AssetPathControl.SOUND_BUTTON_NORMAL);
					pop.Close ();
				}
				else
				{
					SoundFx.Play (AssetPathControl.SOUND_BUTTON_CANCEL);
				}
			}, null);
		}
		
		/// <summary>
		/// Returns an empty string for any type other than Prism or Sign.
		/// </summary>
		private string GetCardTypeText (MyStoreDataWrapper.Data data)
		{
			string type = string.Empty;

			switch ((CardType)data.Type) {
			case CardType.Prism: type = LocaleControl.GetString (22100001L); break;
			case CardType.Sign: type = LocaleControl.GetString (22100000L); break;
			}

			return type;
		}
		
		private string GetCardGradeText (MyStoreDataWrapper.Data data)
		{
			string type = string.Empty;
			
			// Grades C, B, A, S and R map to locale words; any other grade, such as N, gives an
			// empty string.
			switch ((CardGrade)data.Grade) {
			case CardGrade.C: type = LocaleControl.GetString (22100002L); break;
			case CardGrade.B: type = LocaleControl.GetString (22100003L); break;
			case CardGrade.A: type = LocaleControl.GetString (22100004L); break;
			case CardGrade.S: type = LocaleControl.GetString (22100005L); break;
			case CardGrade.R: type = LocaleControl.GetString (22100006L); break;
			}
			
			return type;
		}
	}
}
