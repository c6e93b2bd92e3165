/*
 * Finds the receiver by its recorded name; if it holds a well-formed absolute URI, sends the URI
 * host to the reward command and clears the URL in that command's callback.
 */
using UnityEngine;
using System;

/// <summary>
/// ダンパ特化を外部で補強するためのclass
/// </summary>
public static class URLSchemeReward
{
  public static void GiveURLSchemeRewardIfNeeded()
  {
    var urlscheme = GameObject.Find(Quaretra.URLSchemeReceiver.GetGameObjectName()).GetComponent<Quaretra.URLSchemeReceiver>();

    if(urlscheme.received != null && Uri.IsWellFormedUriString(urlscheme.received, UriKind.Absolute))
    {
      var uri = new Uri(urlscheme.received);

      Quaretra.Network.Command.Home.takeURLSchemeReward(
        handle => {
          urlscheme.Clear();
        },
        uri.Host
      );

    }
  }
}
