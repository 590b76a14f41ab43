/*
 * Copies the avatar textures set in the inspector into static arrays, along with a plain and a
 * masked sprite built from each, so any code can look avatars up by index without a reference to
 * this object. Awake fills all three arrays in step, so index i refers to the same avatar in each,
 * and the object is kept across scene loads.
 */
using UnityEngine;

public class AvatarManager : MonoBehaviour {

	public Texture2D[] avatarTextures;
	public Texture2D maskTexture;

	static Texture2D s_maskTexture;

	static Texture2D []avatarTex;
	static Sprite[] avatarSprites;
	static Sprite [] maskedAvatarSprites;	// Masked Sprites contains masked sprites few masked sprites are stored for fast loading

	// Use this for initialization
	void Awake () {
		s_maskTexture = maskTexture;
		DontDestroyOnLoad(gameObject);
		avatarTex = new Texture2D[avatarTextures.Length];
		avatarSprites = new Sprite[avatarTextures.Length];
		maskedAvatarSprites = new Sprite[avatarTextures.Length];
		SetAvatarTexure();
		SetAvatarSprites();
		SetMaskedAvatarSprites();
	}
	
	void Start () {
	}

	void SetAvatarTexure() {
		for (int i = 0; i < avatarTextures.Length; i++) {
			avatarTex[i] = avatarTextures[i];
		}
	}

	void SetAvatarSprites() {
		for (int i = 0; i < avatarTextures.Length; i++) {
			avatarSprites[i] = WebImageManager.GetImageSprite(avatarTextures[i], 64f);
		}
	}

	void SetMaskedAvatarSprites() {
		for (int i = 0; i < avatarTextures.Length; i++) {
			maskedAvatarSprites[i] = WebImageManager.GetImageSprite(TextureMask.CreateUsingMaskAlpha(avatarTextures[i], maskTexture), 64f);
		}
	}

	public static Texture2D GetAvatatrTexture(int avatarId) {
		return avatarTex[avatarId];
	}

	public static Sprite GetMaskedSprite(int avatarId) {
		return maskedAvatarSprites[avatarId];
	}

	public static Sprite GetNormalSprite(int avatarId) {
		return avatarSprites[avatarId];
	}

	/// <summary>
	/// Builds a new masked sprite on every call instead of using the cached array, and depends on
	/// the mask that Awake stored.
	/// </summary>
	public static Sprite GetMaskedSprite(Texture2D sprite) {
		return WebImageManager.GetImageSprite(TextureMask.CreateUsingMaskAlpha(sprite, s_maskTexture), 64f);
	}

	/// <summary>
	/// Returns the array length when no entry matches, e.g. 5 for an unknown sprite among five
	/// avatars, so callers must check the result before indexing with it.
	/// </summary>
	public static int GetAvatarIndex(Sprite avatarSprite) {
		int index = 0;
		for (index = 0; index < avatarSprites.Length; index++) {
			if (avatarSprite == avatarSprites[index]) {
				break;
			}
		}

		return index;
	}

	public static int GetAvatarIndex(Texture2D avatarTexture2D) {
		int index = 0;
		for (index = 0; index < avatarTex.Length; index++) {
			if (avatarTexture2D == avatarTex[index]) {
				break;
			}
		}

		return index;
	}
}
