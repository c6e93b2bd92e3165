/*
 * Each frame this pushes its texture offset, color and sub texture into the material of one
 * Graphic. When isRuntimeSetting is on, Awake first finds that Graphic and gives it a private copy
 * of cacheMaterial.
 */
using UnityEngine;
using UnityEngine.UI;

using Ext.Unity3D;

namespace Quaretra
{
	[RequireComponent(typeof(Image))]
	public class PanningMaskComponent : ManagedComponent
	{
		[SerializeField]private bool isStencil = false;
		[SerializeField]private Graphic graphic = null;
		[SerializeField]private Texture2D subTexture = null;
		[SerializeField]private Color32 color;
		[SerializeField]private Vector2 offset = Vector2.zero;

		[SerializeField]private Material cacheMaterial = null;
		[SerializeField]private bool isRuntimeSetting = false;
		
		private void Awake()
		{
			if (isRuntimeSetting)
			{
				graphic = UnityExtension.FindComponent<Graphic>(this.transform, null);
				
				this.SetMaterial(cacheMaterial);
			}
		}

		private void Update()
		{
			if (graphic != null)
			{
				var material = graphic.material;
				if (material != null)
				{
					// Written every frame, so a SetColor call shows on the next Update.
					graphic.material.SetTextureOffset("_MainTex", offset);
					graphic.material.SetColor("_Color", color);
					graphic.material.SetTexture("_DispTex", subTexture);
				}
			}
		}

		public void SetMaterial(Material material)
		{
			if (material == null)
			{
				return;
			}

			// A copy keeps these per-frame writes off the shared material asset and off other
			// graphics that use it.
			graphic.material = new Material(material);
			graphic.material.name = this.name;
		}

		public void SetColor(Color32 color)
		{
			this.color = color;
		}
	}
}
