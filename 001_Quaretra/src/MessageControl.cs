using System;
using System.Collections.Generic;
using Ext;
using Newtonsoft.Json.Linq;
using Quaretra.Network.Command;
using Quaretra.Network.Model.Entity;
using Quaretra.Network.Storage;
using UnityEngine;
using static Ext.Unity3D.Cdn.WWWFile;

namespace Quaretra
{
    /// <summary>
    /// The mailbox. The server keeps the messages (PostBox commands, stored as
    /// Storage&lt;long, Message&gt;); Map and DisplayList are their client view. The ids the
    /// player has seen are kept on the device, and IsNewMark tells whether the box holds others.
    /// </summary>
    public static class MessageControl
    {
        /// <summary>
        /// One message.
        /// </summary>
        public class Data
        {
            private readonly Message message;

            public Data(Message message)
            {
                this.message = message;
            }

            public long ObjectID { get { return message.objectID; } }
            public MessageType Type { get { return message.type; } }
            public string Sender { get { return message.sender; } }
            public string Subject { get { return message.subject; } }
            public string Description { get { return message.description; } }
            public int? Quantity { get { return message.quantity; } }
            public ItemCategory? ProvideItem { get { return message.provideItem; } }
            public DateTime ExpiredTime { get { return message.expiredAt.MsToDateTime(); } }

            public bool IsExpired(DateTime now)
            {
                return MessageStatus.Expired == message.status || ExpiredTime <= now;
            }

            public bool IsGiftMsg
            {
                get { return MessageType.GIFT == message.type; }
            }

            /// <summary>
            /// Subject and description are locale codes rather than text.
            /// </summary>
            public bool IsLocale
            {
                get
                {
                    int code;
                    return int.TryParse(message.subject, out code) && int.TryParse(message.description, out code);
                }
            }

            /// <summary>
            /// The message carries a reward that has not been taken.
            /// </summary>
            public bool IsReceipt
            {
                get
                {
                    return null != message.provideItem && ItemCategory.None != message.provideItem.Value
                        && MessageStatus.Delected != message.status && MessageStatus.Expired != message.status;
                }
            }

            /// <summary>
            /// The reward is cards, so taking it needs room in the card inventory.
            /// </summary>
            public bool IsCardProvideItem
            {
                get
                {
                    if (null == message.provideItem)
                    {
                        return false;
                    }

                    switch (message.provideItem.Value)
                    {
                        case ItemCategory.CardPackNormal:
                        case ItemCategory.CardPackPremium:
                        case ItemCategory.CardPackSpecial:
                        case ItemCategory.CardPackC:
                        case ItemCategory.CardPackB:
                        case ItemCategory.CardPackA:
                        case ItemCategory.CardPackS:
                        case ItemCategory.CardPackR:
                        case ItemCategory.CardPackMaterial:
                        case ItemCategory.SelectCard:
                        case ItemCategory.SelectCardSelected:
                        case ItemCategory.CardPackDesign:
                        case ItemCategory.CardPackRuby:
                        case ItemCategory.CardPackSign:
                        case ItemCategory.CardPackPrism:
                            return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Cards sent to the mailbox, for example because the card inventory was full.
            /// </summary>
            public bool IsInvenFullMsg
            {
                get { return MessageType.CARD == message.type; }
            }
        }

        private const string KEY_SEEN_MESSAGES = "message_list";

        /// <summary>
        /// Seconds during which a GetMessageList that is not forced uses the list it has.
        /// </summary>
        public static int RefreshTime = 60;

        public static Dictionary<long, Data> Map { get; private set; }

        /// <summary>
        /// The messages, newest first.
        /// </summary>
        public static List<Data> DisplayList { get; private set; }

        /// <summary>
        /// The box holds messages the player has not seen.
        /// </summary>
        public static bool IsNewMark { get; set; }

        private static DateTime lastRequestTime = DateTime.MinValue;

        /// <summary>
        /// Has the server move the pending notices into the box, then reads the box. Without
        /// isForce the list read less than RefreshTime seconds ago is kept. callback gets the
        /// response code.
        /// </summary>
        public static void GetMessageList(bool isForce, Action<int> callback)
        {
            DateTime now = TimeControl.CurrentTime;
            if (!isForce && null != Map && now < lastRequestTime.AddSeconds(RefreshTime))
            {
                if (null != callback)
                {
                    callback(ResponseCode.OK);
                }
                return;
            }

            PostBoxCommand.pullNoticeMessage((pullHandle) =>
            {
                if (!pullHandle.isSucceed)
                {
                    if (null != callback)
                    {
                        callback(pullHandle.code);
                    }
                    return;
                }

                PostBoxCommand.getMessageList((handle) =>
                {
                    if (handle.isSucceed)
                    {
                        // An empty box comes without a result and leaves the storage as it was.
                        if (null == handle.response.result)
                        {
                            Storage<long, Message>.Close();
                        }

                        lastRequestTime = TimeControl.CurrentTime;
                        UpdateList();
                    }

                    if (null != callback)
                    {
                        callback(handle.code);
                    }
                });
            });
        }

        /// <summary>
        /// Remembers the messages now in the box as seen.
        /// </summary>
        public static void MessageListSaveForClient()
        {
            if (null == Map)
            {
                return;
            }

            HashSet<long> seen = LoadSeen();
            foreach (long id in Map.Keys)
            {
                seen.Add(id);
            }

            // Ids of messages that have left the box are dropped.
            seen.IntersectWith(Map.Keys);

            string[] ids = new string[seen.Count];
            int index = 0;
            foreach (long id in seen)
            {
                ids[index++] = id.ToString();
            }
            PlayerPrefs.SetString(KEY_SEEN_MESSAGES, string.Join(",", ids));
        }

        /// <summary>
        /// Whether a message in the box has a reward to take. Error messages are not counted.
        /// </summary>
        public static bool HasReceipt()
        {
            if (null == DisplayList)
            {
                return false;
            }

            DateTime now = TimeControl.CurrentTime;
            for (int i = 0; i < DisplayList.Count; ++i)
            {
                Data data = DisplayList[i];
                if (data.IsReceipt && !data.IsExpired(now) && MessageType.ERRORMESSAGE != data.Type)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the reward of one message. The reward goes to the card book and to
        /// ProvideControl under "all". Cards that did not fit are only asked for while the card
        /// inventory has room; otherwise callback gets EXCEED_MAX_CARD_INVENTORY as the server would answer.
        /// </summary>
        public static void TakeAttachment(bool isInvenFullMsg, long objectId, Action<int> callback)
        {
            if (isInvenFullMsg && null != InventoryControl.CardMap && UserControl.CardInvenMaxCount <= InventoryControl.CardMap.Count)
            {
                if (null != callback)
                {
                    callback(ResponseCode.EXCEED_MAX_CARD_INVENTORY);
                }
                return;
            }

            PostBoxCommand.takeAttachment((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    Remove(objectId);
                    Provide(list, callback);
                }
                else if (null != callback)
                {
                    callback(handle.code);
                }
            }, objectId);
        }

        /// <summary>
        /// Takes the rewards of every message, as TakeAttachment does for one.
        /// </summary>
        public static void TakeAttachmentAll(Action<int> callback)
        {
            PostBoxCommand.takeAttachmentAll((handle, list) =>
            {
                if (handle.isSucceed)
                {
                    if (null != DisplayList)
                    {
                        Data[] taken = DisplayList.FindAll(data => data.IsReceipt && MessageType.ERRORMESSAGE != data.Type).ToArray();
                        for (int i = 0; i < taken.Length; ++i)
                        {
                            Remove(taken[i].ObjectID);
                        }
                    }
                    Provide(list, callback);
                }
                else if (null != callback)
                {
                    callback(handle.code);
                }
            });
        }

        public static void Delete(long objectId, Action<int> callback)
        {
            PostBoxCommand.delete((handle) =>
            {
                if (handle.isSucceed)
                {
                    Remove(objectId);
                }

                if (null != callback)
                {
                    callback(handle.code);
                }
            }, objectId);
        }

        /// <summary>
        /// Splits a description into its image, its link and its text. A description written as
        /// a JSON object gives them as "image" (an image URL), "uri" and "message"; any other
        /// description is all text.
        /// </summary>
        public static void ConvertDescription(long objectId, string description, out DownloadPath imageDownloadPath, out Uri imageURI, out string message)
        {
            imageDownloadPath = null;
            imageURI = null;
            message = description;

            if (string.IsNullOrEmpty(description) || '{' != description.TrimStart()[0])
            {
                return;
            }

            JObject json;
            try
            {
                json = JObject.Parse(description);
            }
            catch (Exception)
            {
                return;
            }

            JToken image = json["image"];
            if (null != image && !string.IsNullOrEmpty((string)image))
            {
                imageDownloadPath = AssetPathControl.ToImagePath((string)image, AssetPathControl.PATH_FOLDER_IMAGE_MESSAGE, objectId.ToString());
            }

            JToken uri = json["uri"];
            Uri parsed;
            if (null != uri && Uri.TryCreate((string)uri, UriKind.Absolute, out parsed))
            {
                imageURI = parsed;
            }

            JToken text = json["message"];
            message = null != text ? (string)text : string.Empty;
        }

        private static void Provide(List<RecentProvide> list, Action<int> callback)
        {
            CardBookControl.Regist(list, (responseCode) =>
            {
                if (ResponseCode.OK == responseCode)
                {
                    ProvideControl.Clear();
                    ProvideControl.AddRewards(list, "all");
                }

                if (null != callback)
                {
                    callback(responseCode);
                }
            });
        }

        private static void UpdateList()
        {
            Map = new Dictionary<long, Data>(Storage<long, Message>.Count);
            DisplayList = new List<Data>(Storage<long, Message>.Count);

            foreach (Message message in Storage<long, Message>.Values)
            {
                if (null == message || MessageStatus.Delected == message.status)
                {
                    continue;
                }

                Data data = new Data(message);
                Map[data.ObjectID] = data;
                DisplayList.Add(data);
            }

            DisplayList.Sort((l, r) => r.ObjectID.CompareTo(l.ObjectID));

            HashSet<long> seen = LoadSeen();
            DateTime now = TimeControl.CurrentTime;
            bool isNew = false;
            for (int i = 0; i < DisplayList.Count; ++i)
            {
                Data data = DisplayList[i];
                if (!seen.Contains(data.ObjectID) && !data.IsExpired(now))
                {
                    isNew = true;
                    break;
                }
            }
            IsNewMark = isNew;
        }

        private static void Remove(long objectId)
        {
            if (null != Map)
            {
                Data data;
                if (Map.TryGetValue(objectId, out data))
                {
                    Map.Remove(objectId);
                    DisplayList.Remove(data);
                }
            }
        }

        private static HashSet<long> LoadSeen()
        {
            HashSet<long> seen = new HashSet<long>();
            string saved = PlayerPrefs.GetString(KEY_SEEN_MESSAGES, string.Empty);
            if (!string.IsNullOrEmpty(saved))
            {
                string[] ids = saved.Split(',');
                for (int i = 0; i < ids.Length; ++i)
                {
                    long id;
                    if (long.TryParse(ids[i], out id))
                    {
                        seen.Add(id);
                    }
                }
            }
            return seen;
        }
    }
}
