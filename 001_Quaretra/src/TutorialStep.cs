/*
 * Tutorial steps are numbered 0 to 2 in order, and None (-1) means no step.
 */
using UnityEngine;

namespace Quaretra
{
    public enum TutorialStep
    {
        None = -1,
        ProfileSetting = 0,
        AutoSync = 1,
        Reward = 2,
    };
}
