using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads Facebook profile pictures and makes sprites of textures.
/// </summary>
public class WebImageManager
{
	/// <summary>
	/// Loads the Graph picture of a Facebook id on the owner; the default texture on error.
	/// </summary>
	public static void LoadPicture(string fbId, Texture2D defaultTexture, MonoBehaviour owner, Action<Texture2D> callback, int width, int height)
	{
		owner.StartCoroutine(Load("https://graph.facebook.com/" + fbId + "/picture?width=" + width + "&height=" + height, defaultTexture, callback));
	}

	static IEnumerator Load(string url, Texture2D defaultTexture, Action<Texture2D> callback)
	{
		WWW www = new WWW(url);
		yield return www;
		callback(string.IsNullOrEmpty(www.error) ? www.texture : defaultTexture);
	}

	public static Sprite GetImageSprite(Texture2D texture, float pixelsPerUnit)
	{
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
	}
}
