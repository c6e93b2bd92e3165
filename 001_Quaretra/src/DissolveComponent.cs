/*
 * Feeds a dissolve amount and two textures to a material for the required RawImage. Update pushes
 * power every frame, so any change to power reaches the shader.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D;

namespace Quaretra {
	[RequireComponent(typeof(RawImage))]
	public class DissolveComponent : ManagedComponent {
		[SerializeField] Material   material;
		[SerializeField] float      power;

		void Update()
		{
			if( material!=null )
				material.SetFloat("_DissolvePow", power);
		}

		/// <summary>
		/// Restarts the blend at 0 between the previous and next texture. Does nothing when no
		/// material is assigned.
		/// </summary>
		public void SetTextures(Texture2D texturePrev, Texture textureNext)
		{
			if(material!=null)
			{
				power = 0;
				material.SetTexture("_1stTex", texturePrev);
				material.SetTexture("_2ndTex", textureNext);
				material.SetFloat("_DissolvePow",   power);
			}
		}
	}
}
