using UnityEngine;

/// <summary>
/// Cuts a picture to a shape: its colours with the mask's alpha.
/// </summary>
public class TextureMask
{
	/// <summary>
	/// The mask is sampled at the matching point when the sizes differ.
	/// </summary>
	public static Texture2D CreateUsingMaskAlpha(Texture2D texture, Texture2D mask)
	{
		Color[] pixels = texture.GetPixels();
		Color[] maskPixels = mask.GetPixels();
		for (int y = 0; y < texture.height; y++)
		{
			for (int x = 0; x < texture.width; x++)
			{
				int mx = x * mask.width / texture.width;
				int my = y * mask.height / texture.height;
				pixels[y * texture.width + x].a = maskPixels[my * mask.width + mx].a;
			}
		}
		Texture2D result = new Texture2D(texture.width, texture.height);
		result.SetPixels(pixels);
		result.Apply();
		result.name = texture.name;
		return result;
	}
}
