/*
 * Runs the settings scene: Awake loads the stored toggle states, nickname and avatar into the UI
 * and opens a connection to a service room, and the public callbacks handle toggles, avatar
 * choice, closing and logout. Nickname and avatar edits stay local until SaveChanges sends them
 * over that connection; the server's reply reaches OnMessageHandler, which writes them into
 * PlayerProfile. The connection is closed when the window closes, the object is destroyed or the
 * app quits.
 */
using UnityEngine;
using PlayerIOClient;
using UnityEngine.UI;
using System;

public class Settings : MonoBehaviour {

    public Toggle musicToggle;
    public Toggle vibrationToggle;
    public Toggle notificationToggle;

    public InputField nicknameInputField;
    public Image avatarImage;
    public Text idLabel;

    public Animator avatarPanelAnim;

    public FadeEffect fadeEffect;

    public TeenPattiUI.MessageBox msgBox;

    Connection connection;

    /// <summary>
    /// Avatar chosen in this window; it differs from PlayerProfile.AvatarIndex until a save
    /// succeeds.
    /// </summary>
    int avatarImageIndex;

    void Awake () {

        musicToggle.SetToggleStatus(PlayerPrefsManager.GetMusicStatus());
        vibrationToggle.SetToggleStatus(PlayerPrefsManager.GetVibrationStatus());
        notificationToggle.SetToggleStatus(PlayerPrefsManager.GetNotificationStatus());

        nicknameInputField.text = PlayerProfile.Nickname;
        avatarImage.sprite = AvatarManager.GetMaskedSprite(PlayerProfile.profileTexture2D);
        avatarImageIndex = PlayerProfile.AvatarIndex;

        idLabel.text = "Id: "+PlayerProfile.UniqueId;

        // If this component was destroyed before the connection arrived, Unity's null check on
        // this is true and the new connection is closed instead of kept. A failure only shows a
        // message, leaving connection null so SaveChanges does nothing.
        RoomManager.CreateJoinRoom(Constants.client, "$service-room$", "UpdateRecoredRoom", false, null, null,
        (conn) => { if (this == null) { conn.Disconnect(); return; } connection = conn; connection.OnMessage += OnMessageHandler; },
        (PlayerIOError playerIOError) => { msgBox.Show("Can't connect to server.", null, TeenPattiUI.MessageBoxType.NONE, false);});

        // An index of -1 skips highlighting a selected avatar.
        if (PlayerProfile.AvatarIndex != -1) {
            avatarPanelAnim.GetComponent<SettingAvatarPanel>().UpdateSelectedSpriteColor(PlayerProfile.AvatarIndex);
        }
       
    }

    void Start() {
        fadeEffect.FadeOut(null,1f);
    }

    void Update() {

    }

    void OnDestroy() {
        if (connection != null && connection.Connected)
        {
            connection.Disconnect();
        }
    }

    void OnApplicationQuit()
    {
        if (connection != null && connection.Connected)
        {
            connection.Disconnect();
        }
    }

    #region SETINGS_CONNECTION_HANDLER

    void OnMessageHandler(object sender, Message msg) {
        EditorDebug.Log(msg);
        switch (msg.Type)
        {
            case "Success":
                // Reply field 0 is the saved nickname and field 1 the avatar index; the avatar is
                // applied only when not logged in with Facebook.
                PlayerProfile.Nickname = msg.GetString(0);

                if(!FB.IsLoggedIn) {
                    PlayerProfile.profileTexture2D = AvatarManager.GetAvatatrTexture(msg.GetInt(1));
                    PlayerProfile.AvatarIndex = msg.GetInt(1);
                }
                
                msgBox.Show("Changes saved.", null, TeenPattiUI.MessageBoxType.NONE, false);
                break;
            case "Failed":
                EditorDebug.Log("Failed");
                msgBox.Show("Please check your internet connection.", null, TeenPattiUI.MessageBoxType.NONE, false);
                break;
        }
    }

    #endregion

    #region TOGGLE_CALLBACK

    public void OnMusicStatusChange() {

        // Turning music off mutes all audio through AudioListener.volume, not music alone.
        AudioListener.volume = musicToggle.IsOn ? 1f : 0f;

        PlayerPrefsManager.SetMusicStatus(musicToggle.IsOn);

    }


    public void OnVibrationStatusChange() {
        PlayerPrefsManager.SetVibrationStatus(vibrationToggle.IsOn);
    }

    public void OnNotificationStatusChange() {
        PlayerPrefsManager.SetNotificationStatus(notificationToggle.IsOn);
    }

    #endregion

    #region BUTTON_CALLBACKS

    public void OpenProfilePicPanel() {
        // Only guests can open the avatar picker.
        if (PlayerProfile.IsGuest)
        {
            avatarPanelAnim.Play("Open");
        }
        
    }

    public void SetAvatar(Texture2D avatarPicture) {
        avatarImage.sprite = AvatarManager.GetMaskedSprite(avatarPicture);
        avatarImageIndex = AvatarManager.GetAvatarIndex(avatarPicture);
    }

    public void CloseSettingWindow() {
        if(connection != null && connection.Connected) {
            connection.Disconnect();
        }

        fadeEffect.FadeIn(() => {
            LevelManager.LoadLevel("MainMenu");
        }, null, 0.8f);

    }

    public void Logout() {

        // Facebook users log out of Facebook; guests log out of Constants.client.
        if (!PlayerProfile.IsGuest)
        {
            FB.Logout();
        }
        else
        {
            Constants.client.Logout();
        }


        fadeEffect.FadeIn(() => {
            LevelManager.LoadLevel("Authentication");
        }, null, 0.8f);

    }

    public void SaveChanges() {
        if (connection == null) return;
        EditorDebug.Log(PlayerProfile.Nickname != nicknameInputField.text);
        // A request goes out only when the nickname or avatar differs; changing only the avatar
        // from 2 to 5 still sends the current nickname with index 5.
        bool isServerUpdateRequired = avatarImageIndex != PlayerProfile.AvatarIndex || PlayerProfile.Nickname != nicknameInputField.text;

        if (isServerUpdateRequired) {
            connection.Send("UpdateRecored",PlayerProfile.UniqueId, nicknameInputField.text, avatarImageIndex);
        }
    }

    #endregion

}
