using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on/off switch of the UI: a click turns it over. Its view sets isOn to show a setting and
/// reads it when the switch was clicked.
/// </summary>
public class ToggleController : MonoBehaviour, IPointerClickHandler
{
	[SerializeField] private bool on;

	public bool isOn
	{
		get { return on; }
		set { on = value; }
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		isOn = !isOn;
	}
}
