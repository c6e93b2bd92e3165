/*
 * Shows the advancement popup for the user's next level and handles its three buttons: claim the
 * advancement, pay to advance at once after a purchase confirmation, and open help. Claims and
 * payments go through AdvancementControl, and on success the granted items are shown before the
 * popup closes. Any result of the popup closes the presenter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
  public class UserAdvancementPresenter : IPresenter
  {
    public UserAdvancementPresenter()
    {
    }
    
    protected override void OnOpen()
    {
      // No data for level + 1 means there is nothing to show, so the presenter closes without
      // opening a popup.
      UserLevelDataWrapper.Data data = UserLevelDataWrapper.GetData((short)(UserControl.Level + 1));
      if (data == null) {
        Close(true);
        return;
      }

      UserAdvancementPopup.Param param = new UserAdvancementPopup.Param();
      param.title = LocaleControl.GetString(4503, LocaleType.Title);
      param.btnOkText = LocaleControl.GetString(4503, LocaleType.Button);
      param.starType = data.StarType;
      param.starTitle = data.Title;
      param.rangeList = GetStatusParam();
      param.missionHeader = LocaleControl.GetString(4503, LocaleType.Message);
      param.missionParams = GetMissionParam();
      param.progressText = LocaleControl.GetString(4503, LocaleType.Message, 1);
      param.rewardHeader = LocaleControl.GetString(4503, LocaleType.Message, 2);
      // The reward and price come from UserControl.LevelData, not from the next-level data looked
      // up above.
      param.productParam = ViewControl.GetProductParam(UserControl.LevelData, UserControl.LevelData.RewardIconPath, true);
      param.btnImmediatelyText = LocaleControl.GetString(4503, LocaleType.Button, 1);
      param.price = UserControl.LevelData.Price;
      // The first callback runs on the popup's result and closes the presenter. The second runs
      // when the popup is created and binds its buttons.
      Popup.Open("Popup_User_Advancement", param, (Popup popup, Popup.Result btn) => {
        Close(true);
      }, (Popup popup) => {
        popup.BindEvent<UserAdvancementPopup.EventType>(UserAdvancementPopup.EventType.Reward, (evt, arg) => {
          OnReward((UserAdvancementPopup)popup);
        });
        popup.BindEvent<UserAdvancementPopup.EventType>(UserAdvancementPopup.EventType.Immediately, (evt, arg) => {
          OnImmediately((UserAdvancementPopup)popup);
        });
        popup.BindEvent<UserAdvancementPopup.EventType>(UserAdvancementPopup.EventType.Help, (evt, arg) => {
          OnHelp((UserAdvancementPopup)popup);
        });
      });
    }

    /// <summary>
    /// Hides the advancement popup while a confirmation shows the price with comma separators. OK
    /// sends the request and Cancel shows the popup again, and Refresh runs in both cases.
    /// </summary>
    private void OnImmediately(UserAdvancementPopup popup)
    {
      Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
      
      MessagePopup.Param param = new MessagePopup.Param();
      param.title = LocaleControl.GetString(6054, LocaleType.Title);
      param.btnOkText = LocaleControl.GetString(6054, LocaleType.Button);
      param.btnCancelText = LocaleControl.GetString(6054, LocaleType.Button, 1);
      param.messages = new string[2] {
        LocaleControl.GetString(6054, LocaleType.Message), Ext.String.StringExtension.ToCommaSeparatedStringI(UserControl.LevelData.Price)
      };
      popup.Hide();
      Popup.Open("Popup_Buy_Confirm", param, (pop, btn) => {
        if (btn.isOk) {
          RequestImmediately(popup);
        }else {
          popup.Show();
        }
        popup.Refresh();
      });
    }

    /// <summary>
    /// On response 1000 the granted items are shown, and closing them closes the popup.
    /// </summary>
    private void OnReward(UserAdvancementPopup popup)
    {
      popup.Hide();
      LoadingIndicator.Active(75);
      AdvancementControl.Advancement((responseCode) => {
        LoadingIndicator.Complete();
        if (responseCode == 1000) {
          ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
          ProvidePresenter.Open(() => {
            popup.Close();
          }, "all", ProvidePresenter.PopupOpenType.General);
        }
      });
    }

    private void OnHelp(UserAdvancementPopup popup)
    {
      Mina.Wrapper.SoundFx.Play(AssetPathControl.SOUND_BUTTON_NORMAL);
      PresenterFactory.Open(PresenterFactory.Type.Help, new HelpPresenter.Param() {
        selectCode = (int)HelpInfoContent.ContentType.MissionLevelUp
      });
    }

    /// <summary>
    /// Pays LevelData.Price to advance. On 1000 a notice and then the granted items are shown
    /// before the popup closes. On -6001 a diamond shortage prompt opens: OK closes the popup and
    /// opens the store on its Diamond tab, and Cancel shows the popup again.
    /// </summary>
    private void RequestImmediately(UserAdvancementPopup popup)
    {
      LoadingIndicator.Active(76);
      AdvancementControl.ImmediatelyAdvancement(UserControl.LevelData.Price, (responseCode) => {
        LoadingIndicator.Complete();
        if (responseCode == 1000) {
          popup.Hide();
          ViewControl.OpenNotice1BtnPopup(6000, () => {
            ProvidePresenter.AddParam(ProvidePresenter.ViewType.All, false, false, false);
            ProvidePresenter.Open(() => {
              popup.Close();
            }, "all", ProvidePresenter.PopupOpenType.General);
          });
        }
        else if (responseCode == -6001) {
          popup.Hide();
          ViewControl.OpenShortageDiamondPopup((isOk) => {
            if (isOk) {
              popup.Close();
              LoadingIndicator.Active(1033);
              StoreControl.SetStoreTabType(StoreScene.TYPE.Diamond);
              SceneControl.OpenScene(SceneControl.SCENE_TYPE.Store);
            }else {
              popup.Show();
            }
          });
        }
      });
    }

    /// <summary>
    /// Builds one label per non-null level range: Min 5 and Max 5 gives "&lt;label&gt;
    /// &lt;size=14&gt;5&lt;/size&gt;", Min 1 and Max 10 gives "&lt;label&gt;
    /// &lt;size=14&gt;1-10&lt;/size&gt;".
    /// </summary>
    private List<string> GetStatusParam()
    {
      List<string> list = new List<string>();
      for (var i = 0; i < UserLevelDataWrapper.RangeList.Count; i++) {
        var item = UserLevelDataWrapper.RangeList[i];
        if (item == null) {
          continue;
        }
        string format = LocaleControl.GetString(30000008);
        if (item.Min == item.Max) {
          list.Add(string.Format("{0} <size=14>{1}</size>", format, item.Min));
        }else {
          list.Add(string.Format("{0} <size=14>{1}-{2}</size>", format, item.Min, item.Max));
        }
      }
      return list;
    }

    /// <summary>
    /// Builds one mission row per non-null entry in AdvancementControl.DisplayList, copying its
    /// progress, completion and animation flags.
    /// </summary>
    private List<UserAdvancementMissionView.Param> GetMissionParam()
    {
      List<UserAdvancementMissionView.Param> list = new List<UserAdvancementMissionView.Param>();
      for (var i = 0; i < AdvancementControl.DisplayList.Count; i++) {
        Advancement item = AdvancementControl.DisplayList[i];
        if (item == null) {
          continue;
        }
        UserAdvancementMissionView.Param param = new UserAdvancementMissionView.Param();
        param.description = item.Description;
        param.value = item.Value;
        param.valueMax = item.ValueMax;
        param.isCompleted = item.IsCompleted;
        param.isAnimation = item.IsAnimation;
        list.Add(param);
      }
      return list;
    }
  }
}
