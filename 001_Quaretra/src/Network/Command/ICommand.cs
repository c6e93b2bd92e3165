/*
 * Registers, through a static constructor, listeners that Client calls by event name when the
 * server pushes a notification, and copies each payload into static state on other commands and
 * controls. Derived commands share the static client taken from Client.instance. Each listener
 * reads positional entries from its Object array, so the order of the values the server sends
 * fixes their meaning.
 */
using System;

using Ext;
using Quaretra.Network;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using Quaretra.Network.Cipher;

using Ext.Unity3D;

using Newtonsoft.Json.Linq;

namespace Quaretra.Network.Command
{
	/// <summary>
	/// サーバー接続の共通処理をまとめたクラス<br />
	/// サーバーから通知される値を受け取り、各値を保存する
	/// </summary>
	public abstract class ICommand
	{
		protected static Client client;

		/// <summary>
		/// Runs once, before the first ICommand instance (derived ones included) is created or
		/// client is first accessed, so the listeners exist before any command is used.
		/// </summary>
		static ICommand()
		{
			client = Client.instance;

			Client.registInvokeListener("refreshAccessToken", (Object[] paramz) =>
              {
                Client.accessToken = (string)paramz[0];
              }
							);

			Client.registInvokeListener("sendCardPackInPostBox", (Object[] paramz) => 
            {
                PostBoxCommand.isNewMessage = true;
            }
			        );

			Client.registInvokeListener("exceedMaxCardInventory", (Object[] paramz) => {
				PostBoxCommand.isInventoryFull = true;
				}
			);

			Client.registInvokeListener("comebackAttendanceAvailable", (Object[] paramz) =>
			{
				// The payload is a single JSON object, mapped to ComebackAttendanceInfo and handed
				// to both AttendanceControl and StoreControl.
				JObject json = (JObject)paramz[0];
				ComebackAttendanceInfo info = json.ToObject<ComebackAttendanceInfo>();
				//ゲーム内のカレンダー情報保持変数にも値をセットする API（ map/check_comeback_attendance ）
				AttendanceControl.SetComebackAttendanceInfo(info);
				//復帰ユーザーかどうかの情報を保持する用変数にも値をセットする API（ map/check_comeback_attendance ）
				StoreControl.SetComebackUserData(info.buyCount);
			}
			);

			Client.registInvokeListener("diamondStatus", (Object[] paramz) =>
			{
                // Index 0 holds the paid count and index 1 the free count; Convert.ToInt32 also
                // handles boxed numbers of other numeric types.
                StoreCommand.diamondPaid = Convert.ToInt32(paramz[0]);
				StoreCommand.diamondFree = Convert.ToInt32(paramz[1]);
			}
			);
			Client.registInvokeListener("selectCardAvailable", (Object[] paramz) => {
                CardInventoryCommand.selectCardCode = Convert.ToInt32(paramz[0]);
			}
			);

			Client.registInvokeListener("userLevelUp", 
                                        (Object[] paramz) => { 
                                            AccountCommand.userLevel = System.Convert.ToInt16(paramz[0]);
                                            AccountCommand.lastHeadphoneCharge = Convert.ToInt64(paramz[1]);
                                        }
			);
			Client.registInvokeListener("canUserLevelUp", (Object[] paramz) => {
				AccountCommand.canAdvancement = true;
			}
			);

			Client.registInvokeListener("limitedRecommendStore", (Object[] paramz) =>
			{
                                // With no LimitedCountMap the event is ignored; otherwise the map
                                // is cleared before it is refilled, so an empty payload leaves it
                                // empty.
                                if(StoreControl.LimitedCountMap != null){
                                    StoreControl.LimitedCountMap.Clear();


                                    //ここら辺でカウント情報をリストに入るかんじ　空の時もあるらしいのでそのときは何も入れない
                                    if(paramz.Length == 0){
                                        return;
                                    }
                                    StoreControl.SetLimitedData(paramz);
                                }

			}
			);

		}

	}

}
