/*
 * Log viewer MonoBehaviour that declares no members of its own.
 */
using UnityEngine;

namespace UnityLogsViewer
{
	public class Reporter : MonoBehaviour
	{
	}
}
