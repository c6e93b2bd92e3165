/*
 * Weekly league tiers from Bronze up to Master, with three steps in each tier.
 */
using UnityEngine;

namespace Quaretra.Network.Model.Entity
{
    public enum LeagueWeeklyClass
    {
        /// <summary>
        /// No values are given, so members number 0 to 14 in declaration order and inserting one
        /// renumbers every member after it.
        /// </summary>
        CLASS_BRONZE_1,
        CLASS_BRONZE_2,
        CLASS_BRONZE_3,

        CLASS_SILVER_1,
        CLASS_SILVER_2,
        CLASS_SILVER_3,

        CLASS_GOLD_1,
        CLASS_GOLD_2,
        CLASS_GOLD_3,

        CLASS_PLATINUM_1,
        CLASS_PLATINUM_2,
        CLASS_PLATINUM_3,

        CLASS_MASTER_1,
        CLASS_MASTER_2,
        CLASS_MASTER_3,
    }
}
