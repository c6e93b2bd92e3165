/*
 * Output screens start with Lobby at 0, and None is -1.
 */
using UnityEngine;

namespace Quaretra
{
    public enum PrintSight
    {
        None = -1,
        Lobby,
        TutorialLobby,
        Result,
    };
}
