/*
 * Wraps a membership entity from the network layer and, at construction, finds its membership
 * table row by code and its store product by product group. Daily package items and the icon come
 * from that row. Next-day rewards are read from the row whose code is one higher, looked up again
 * on each access.
 */
using Quaretra.Network.Model.Entity;
using Ext;
using Ext.Unity3D.Cdn;
using System.Collections.Generic;
using UnityEngine;

namespace Quaretra
{
    public class Membership
    {
        private MembershipEntity raw;

        private MembershipDataWrapper.Data          data;
        private RecommendStoreDataWrapper.Data      recommendStoreData;

        public Membership(MembershipEntity raw)
        {
            this.raw                = raw;
            // Both lookups run once here from raw's fields; the getters below read these stored
            // rows.
            this.data               = MembershipDataWrapper.GetData(this.raw.code);
            this.recommendStoreData = RecommendStoreDataWrapper.GetDataWithGroup(this.raw.productGroup);
        }

        public int TotalCount
        {
            get { return raw != null ? raw.totalCount : 0; }
        }

        public System.DateTime LastUpdateTime
        {
            get { return raw != null ? raw.lastUpdate.MsToDateTime() : SystemExtension.DateNone; }
        }

        /// <summary>
        /// Total count minus this row's days, e.g. a total of 30 and Days 5 give 25.
        /// </summary>
        public int RemainingDays
        {
            get { return TotalCount - Days; }
        }

        public int Days
        {
            get { return data != null ? data.Days : 0; }
        }

        public List<PackageItem> PackageItems
        {
            get { return data != null ? data.PackageItems : null; }
        }

        /// <summary>
        /// Reads the row for code + 1, e.g. code 5 looks up 6; null when no such row exists.
        /// </summary>
        public List<PackageItem> NextDayPackageItems
        {
            get
            {
                MembershipDataWrapper.Data nextDayData = MembershipDataWrapper.GetData((short)(raw.code + 1));

                return nextDayData != null ? nextDayData.PackageItems : null;
            }
        }

        public string ProductName
        {
            get { return recommendStoreData != null ? recommendStoreData.ProductName : string.Empty; }
        }

        public WWWFile.DownloadPath IconPath
        {
            get { return data.IconPath; }
        }

        public WWWFile.DownloadPath NextDayRewardIcon1
        {
            get
            {
                MembershipDataWrapper.Data nextDayData = MembershipDataWrapper.GetData((short)(raw.code + 1));

                return nextDayData != null ? nextDayData.RewardIcon1Path : null;
            }
        }

        public WWWFile.DownloadPath NextDayRewardIcon2
        {
            get
            {
                MembershipDataWrapper.Data nextDayData = MembershipDataWrapper.GetData((short)(raw.code + 1));

                return nextDayData != null ? nextDayData.RewardIcon2Path : null;
            }
        }

        public WWWFile.DownloadPath NextDayRewardIcon3
        {
            get
            {
                MembershipDataWrapper.Data nextDayData = MembershipDataWrapper.GetData((short)(raw.code + 1));

                return nextDayData != null ? nextDayData.RewardIcon3Path : null;
            }
        }

        /// <summary>
        /// Compares store product codes; false when either side is missing.
        /// </summary>
        public bool IsEqual(RecommendStoreDataWrapper.Data data)
        {
            if (recommendStoreData == null ||
                data == null)
            {
                return false;
            }

            return recommendStoreData.Code == data.Code;
        }
    }
}
