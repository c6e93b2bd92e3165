/*
 * Shows a popup with two currency rows, each with a title and a value. OnBuild casts the base
 * class's paramBuffer to Param and hands it to SetEachString, which overwrites a label only when
 * the matching string is non-empty, so empty fields keep whatever text the prefab already shows.
 */
namespace Quaretra
{
using UnityEngine;
using UnityEngine.UI;

using Quaretra.Network.Model;

public class IngameCurrencyPopup : Popup
{
  public class Param : Popup.Param
  {
    public string titleFreeCurrency;
    public string freeCurrencyValue;
    public string titleConpensationCurrency;
    public string conpensationCurrencyValue;
  }

  // オブジェクト
  [SerializeField]
  protected RectTransform freeBase;
  [SerializeField]
  protected Text freeText;
  [SerializeField]
  protected Text freeValue;

  [SerializeField]
  protected RectTransform conpensationBase;
  [SerializeField]
  protected Text conpensationText;
  [SerializeField]
  protected Text conpensationValue;

  protected override void OnBuild()
  {
    base.OnBuild();

    // A null paramBuffer casts to null and is skipped below.
    var param = (Param)paramBuffer;

    if(param != null) SetEachString(param);
  }

  public void SetEachString(Param param)
  {
    if(!string.IsNullOrEmpty(param.titleFreeCurrency)) freeText.text = param.titleFreeCurrency;
    if(!string.IsNullOrEmpty(param.freeCurrencyValue)) freeValue.text = param.freeCurrencyValue;
    if(!string.IsNullOrEmpty(param.titleConpensationCurrency)) conpensationText.text = param.titleConpensationCurrency;
    if(!string.IsNullOrEmpty(param.conpensationCurrencyValue)) conpensationValue.text = param.conpensationCurrencyValue;
  }
}

}
