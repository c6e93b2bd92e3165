/*
 * Collection-event box that draws only the base fields and adds nothing in OnRefresh.
 */
using UnityEngine;
namespace Quaretra
{
	public class GeneralBoxView : CollectEventBoxView
	{
		public class Param : CollectEventBoxView.Param
		{
		}

		protected override void OnRefresh()
		{
		}
	}
}
