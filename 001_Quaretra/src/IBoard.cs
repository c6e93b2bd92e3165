/*
 * Internal contract for objects whose text can be set and read back.
 */
using UnityEngine.UI;

interface IBoard
{
    void SetText(string str);
    string GetText();
}
