/*
 * Gives the selected avatar frame the tint (1, 0.86, 0.27, 1) and resets every other frame to
 * white. An index outside the array leaves all frames white.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingAvatarPanel : MonoBehaviour
{
	public Image[] avatarFrame;

	public void UpdateSelectedSpriteColor(int selecteddAvatar)
	{
		for (int i = 0; i < avatarFrame.Length; i++) {
			if (i == selecteddAvatar)
			{
				avatarFrame[i].color = new Color(255/255f, 0.86f, 0.27f, 255/255f);
			}
			else
			{
				avatarFrame[i].color = new Color(255/255f, 255/255f, 255/255f, 255/255f);
			}
		}
	}
}
