/*
 * Declares a static Hide method with an empty body, so calling it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using static Quaretra.Network.Client;
using Quaretra.Network.Model.Entity;

public static class HomeBarControl
{
    public static void Hide()
    {
    }
}
