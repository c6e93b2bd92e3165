/*
 * Two webview contracts. IWebviewView covers the back and close buttons, visibility, query-driven
 * view state and checks of loading failures and messages; IWebviewCustom supplies login data,
 * handles URI parts against a WebviewRoot and adds or removes named custom actions.
 */
using System;
using System.Collections.Generic;

namespace Webview
{
    public interface IWebviewView
    {
        void SetBtnBackAction(Action action);
        void SetBtnCloseAction(Action action);
        void Init();
        void SetActiveRoot(bool active);
        void SetViewByQuery(Dictionary<string, string> dict);
        void CheckStateLoadingFail();
        bool CheckStateMessage(string msg);
    }

    public interface IWebviewCustom
    {
        string[] GetLoginData();
        void ProcessUriData(WebviewRoot root, string[] uriArray);

        void SetCustomAction(string[] nameArray, Action action);
        void DelCustomAction(string[] nameArray);
    }
}
