/*
 * Manages the in-game canvas and two touch-calibration notice texts. Start hides both texts and
 * fills them with localized strings. The first Update with canvas and UIRoot both assigned moves
 * the canvas to the origin, sets its size to 1136×640 and copies UIRoot's local scale; after that
 * a latch stops any repeat. The two Change methods show or hide the texts.
 */
namespace Quaretra
{
using UnityEngine;
using UnityEngine.UI;

public class IngameCanvasControl : MonoBehaviour
{
  //----------------------------------------------------------
  // Constant
  //----------------------------------------------------------
  public static IngameCanvasControl instance  = null;

  //----------------------------------------------------------
  // field
  //----------------------------------------------------------
  [SerializeField]
  public Canvas canvas;

  [SerializeField]
  public GameObject UIRoot;

	private bool isChanged = false;

  [SerializeField]
  public Text touchSyncText;

  [SerializeField]
  public Text syncAgainText;

  // タップずれ補正再施行テキストは表示されているか
  public bool isSyncAgainTextVisible
  {
    get {
      // activeSelf reads the text object's own flag, so this can report true even while a parent
      // object is inactive.
      return syncAgainText.gameObject.activeSelf;
    }
  }

  //----------------------------------------------------------
  // function
  //----------------------------------------------------------
  // Use this for initialization
  void Start ()
  {
    // Only the first instance to run Start is stored; later ones still set up their own texts but
    // are not reachable through instance.
    if (instance == null) {
      instance = this;
    }

		touchSyncText.gameObject.SetActive (false);
		syncAgainText.gameObject.SetActive (false);

		touchSyncText.text = LocaleControl.GetString (39990010);
		syncAgainText.text = LocaleControl.GetString (39990011);
  }
  
  // Update is called once per frame
  void Update ()
  {
    if(isChanged) return;
    // The latch is set only after both references are present, so a missing one just postpones the
    // layout to a later frame.
    if(!canvas || !UIRoot) return;

    isChanged = true;
    canvas.GetComponent<RectTransform>().position = new Vector3(0,0,0);
    canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1136,640);
    var x = this.UIRoot.GetComponent<Transform>().localScale.x;
    var y = this.UIRoot.GetComponent<Transform>().localScale.y;
    var z = this.UIRoot.GetComponent<Transform>().localScale.z;
    canvas.GetComponent<RectTransform>().localScale = new Vector3(x,y,z);

    var a = canvas.GetComponent<Transform>().localScale.x;
  }
  /// <summary>
  /// タッチ位置補正中の注意テキストの表示/非表示を切り替える
  /// </summary>
  /// <param name="visible">If set to <c>true</c> visible.</param>
  public void ChangeTouchSyncTextVisible (bool visible)
  {
    touchSyncText.gameObject.SetActive(visible);
  }

  /// <summary>
  /// タッチ位置補正再施行テキストの表示/非表示を切り替える
  /// </summary>
  /// <param name="visible">If set to <c>true</c> visible.</param>
  public void ChangeSyncAgainTextVisible (bool visible)
  {
    syncAgainText.gameObject.SetActive(visible);
  }
}

}
