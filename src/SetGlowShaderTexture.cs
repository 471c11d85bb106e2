/*
 * Puts a sprite on this Image and its glow shader's texture property, then puts back the earlier
 * texture when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetGlowShaderTexture : MonoBehaviour
{
	Texture prevTex;
	Image im;

	public SetGlowShaderTexture()
	{
		AndroidModel.AdInjectLog("xxz   SetGlowShaderTexture::.ctor");
	}

	private void Start()
	{
		AndroidModel.AdInjectLog("xxz   SetGlowShaderTexture::Start");
		// Whichever of Start and the first SetTexture runs first saves the material's own texture.
		if (im == null)
		{
			im = GetComponent<Image>();
			prevTex = im.material.GetTexture("Texture2D_6C807599");
		}
	}

	public void SetTexture(Sprite sprite)
	{
		AndroidModel.AdInjectLog("xxz   SetGlowShaderTexture::SetTexture");
		if (im == null)
			prevTex = GetComponent<Image>().material.GetTexture("Texture2D_6C807599");
		im = GetComponent<Image>();
		im.sprite = sprite;
		im.material.SetTexture("Texture2D_6C807599", sprite.texture);
	}

	private void OnDestroy()
	{
		AndroidModel.AdInjectLog("xxz   SetGlowShaderTexture::OnDestroy");
		// Puts back the texture saved before the first SetTexture.
		im.material.SetTexture("Texture2D_6C807599", prevTex);
	}

}
