/*
 * Controls one table seat, switching its children between an empty seat (wait text, sit button,
 * optional invite button) and a taken one (name, money, picture, three-card hand, timer, token
 * spot, chat bubble). The flags taken, cardDeal and seeCard gate card handling, so cards turn
 * face-up at most once per deal and only after dealing finishes. Every spot subscribes to the
 * static cardDealComplete in Awake and unsubscribes in OnDestroy, so one invocation marks the deal
 * finished on all live spots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerSpot : MonoBehaviour {

    #region TWEEN SETTINGS FOR QUICK DISPLAY
    /// <summary>
    /// Seconds a chat bubble stays up.
    /// </summary>
    const int displayTweenDuration = 5;
    #endregion

    public Texture2D defaultImg;
    public Texture2D maskImg; 

    public CardAnimations cardAnimation;

    private GameObject hand;
    private GameObject waitText;
    private GameObject sitButton;
    private GameObject inviteButton;

    private Transform tokenDrawPosition;

    private SpriteRenderer profileImg;
    private TextMesh playerName;
    private TextMesh money;

    public GameObject chatBubble;
    public UnityEngine.UI.Text chatText;

    private SpriteTimer timer;
    
    private Player player;

    private bool taken;
    private bool timeOut;
    private bool cardDeal;
    private bool seeCard;
    private bool isTweening;

    public static Sprite cardBackSprite;
    /// <summary>
    /// Shared by all seats and indexed by card Index; SetCards treats an Index of -1 as a card to
    /// show as a back.
    /// </summary>
    public static Sprite[] cardSprites;

    public static Action cardDealComplete;

    void Awake()
    {
        hand = transform.FindChild("Hand").gameObject;
        waitText = transform.FindChild("Text").gameObject;
        sitButton = transform.FindChild("SitButton").gameObject;
        profileImg = transform.FindChild("ProfileImgFrame/ProfileImg").GetComponent<SpriteRenderer>();
        playerName = transform.FindChild("TextFrame/Name").GetComponent<TextMesh>();
        money = transform.FindChild("TextFrame/Money").GetComponent<TextMesh>();
        tokenDrawPosition = transform.FindChild("Token");
        timer = transform.FindChild("Timer").GetComponent<SpriteTimer>();
        // The invite button is optional and stays null when the child is missing.
        inviteButton = transform.FindChild("InviteButton") == null ? null : transform.FindChild("InviteButton").gameObject;

        cardDealComplete += OnCardDealComplete;

        // In a private room only the creator keeps the invite button.
        if(LevelManager.CurrentLevelName == "PrivateRoom" && !Game.isCreater) {
            inviteButton.SetActive(false);
        }
    }

    void OnDestroy() {
        cardDealComplete -= OnCardDealComplete;
    }

    void EnableSit()
    {
        if (!taken)
        {
            waitText.SetActive(true);
        }
    }

    void DisableSit()
    {
        waitText.SetActive(false);
    }

    void DisableSitButton() {
        if (!taken) {
            sitButton.SetActive(false);
        }
    }

    void OpenForSit() {
        if (taken) {
            return;
        }

        sitButton.SetActive(true);
    }

    /// <summary>
    /// For another player it shows avatar 0 while SetPlayerDetails fetches the real name and
    /// picture. For the local player it uses the profile nickname and, when a profile texture
    /// exists, the guest avatar by index or the Facebook texture masked by maskImg; otherwise
    /// avatar 0. A creator's invite button is hidden on the taken seat.
    /// </summary>
    void TookSeat(Player p)
    {
        player = p;
        taken = true;

        playerName.text = "New Player";

        playerName.gameObject.SetActive(true);
        money.gameObject.SetActive(true);
        profileImg.gameObject.SetActive(true);

        money.text = string.Empty;

        DisableSit();
       
        DisplayHand();

        SetMoney(p.money);

        if (p.UniqueId != PlayerProfile.UniqueId) {
            SetProfileImage(AvatarManager.GetMaskedSprite(0));
            SetPlayerDetails(p);
        }
        else
        {
            playerName.text = PlayerProfile.Nickname;

            if (PlayerProfile.profileTexture2D != null)
            {
                if(PlayerProfile.IsGuest) {
                    SetProfileImage(AvatarManager.GetMaskedSprite(PlayerProfile.AvatarIndex));
                }
                else {
                    SetProfileImage(WebImageManager.GetImageSprite(
                    TextureMask.CreateUsingMaskAlpha(PlayerProfile.profileTexture2D, maskImg), 64f));
                }

            }
            else
            {
                SetProfileImage(AvatarManager.GetMaskedSprite(0));
            }
        }

        if(inviteButton != null) {
            if(Game.isCreater)
                inviteButton.SetActive(false);
        }
        
    }

    /// <summary>
    /// player stays set here because PlayerLeftTheSeat needs it to send the cards back; stopping
    /// coroutines ends a pending chat timer, so the bubble is hidden explicitly.
    /// </summary>
    void LeftSeat()
    {
        taken = false;

        playerName.text = string.Empty;

        playerName.gameObject.SetActive(false);
        money.gameObject.SetActive(false);
        profileImg.gameObject.SetActive(false);

        if(inviteButton != null) {
            if(Game.isCreater)
                inviteButton.SetActive(true);
        }

        EnableSit();
        PlayerLeftTheSeat();
        timer.StopTimer();

        StopAllCoroutines();

        HideChatBubble();
    }

    void TimeOut()
    {
        // Greys the picture to 35% brightness; Active restores full color only while this timeout
        // flag is set.
        profileImg.color = new Color(0.35f, 0.35f, 0.35f, 1f);

        timeOut = true;

        HideHand();
    }

    void Active()
    {
        if (!timeOut) return;
        timeOut = false;
        profileImg.color = new Color(1f, 1f, 1f, 1f);
    }

    void ShowHand()
    {
        hand.SetActive(true);

        SetCards();
    }

    void SetMoney(int amount)
    {
        money.text = Constants.CurrencyString(amount);
    }

    void SetProfileImage(Sprite sprite)
    {
        player.profileImg = sprite;
        profileImg.sprite = sprite;
    }

    /// <summary>
    /// A blind player shows backs only on cards whose Index is -1. A known hand is turned face-up
    /// only after the deal has finished and only once, so repeated calls do not replay the turn.
    /// </summary>
    void SetCards()
    {
        if(player.blind) {
            for(int i = 0;i < player.hand.cards.Length;i++) {
                if(player.hand.cards[i].Index == -1) {
                    hand.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = cardBackSprite;
                }
            }
        }
        else {
            if(!seeCard && cardDeal) {
                cardAnimation.TweenCardTurn(hand.transform, () => {
                    for(int i = 0;i < player.hand.cards.Length;i++) {
                        hand.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = cardSprites[player.hand.cards[i].Index];
                    }
                });
                seeCard = true;
            } 
        }

    }

    void ShowCards()
    {
        if (!seeCard && cardDeal)
        {
            cardAnimation.TweenCardTurn(hand.transform, () =>
            {
                for(int i = 0; i < 3; i++) {
                    hand.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = cardSprites[player.hand.cards[i].Index];
                }
            });
            seeCard = true;
        }
    }

    void DisplayHand()
    {
        hand.SetActive(true);

        cardAnimation.SetCardsAngle(hand.transform, transform.GetSiblingIndex());
    }

    void HideHand()
    {
        // Nothing to take back before the deal finishes; clearing both flags afterward means the
        // next deal must complete before cards can turn again.
        if (!cardDeal) return;

        for (int i = 0; i < 3; i++)
        {
            hand.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = cardBackSprite;
        }

        seeCard = false;
        cardDeal = false;
        cardAnimation.TweenCardToDealer(hand.transform,player.seat, () =>
        {
        });
    }

    void ImageCallback(Texture2D tex)
    {
        SetProfileImage(AvatarManager.GetMaskedSprite(tex));
    }

    void SetPlayerDetails(Player p)
    {
        DatabaseManager.GetUserDetails(Constants.client, p.UniqueId, (PlayerIOClient.DatabaseObject result) =>
        {
            if (result == null) return;
            p.SetNickName(result.GetString("nickname"));
            // The seat may have been left, or taken by someone else, while the details loaded.
            if (player != p) return;
            playerName.text = result.GetString("nickname");

            // Ids containing "guest" use the avatar index stored in the database. Other ids load a
            // web picture after dropping their first two characters, the "fb" prefix of
            // PlayerProfile.UniqueId, so "fb123" loads 123; ImageCallback masks the result.
            if (p.UniqueId.Contains("guest"))
            {
                SetProfileImage(AvatarManager.GetMaskedSprite(result.GetInt("avatar")));
            }
            else {
                
                WebImageManager.LoadPicture(p.UniqueId.Remove(0, 2), defaultImg, this, ImageCallback, 128, 128);
            }
            
        });
    }

    void PlayerLeftTheSeat() {

        // Before the deal finishes there are no cards to return and player is kept, so
        // OnCardDealComplete can call this again later for a seat that is no longer taken.
        if (!cardDeal || player == null) return;

        for (int i = 0; i < 3; i++)
        {
            hand.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = cardBackSprite;
        }

        // The tween toward the dealer needs a real seat; the hand is hidden when it ends.
        if (player.seat != -1)
        {
            cardAnimation.TweenCardToDealer(hand.transform, player.seat, () =>
            {
                HideCard();
            });
        }

        cardDeal = false;
        seeCard = false;
        player = null;
    }

    void HideCard() {
        hand.SetActive(false);
    }

    void OnCardDealComplete() {
        // Runs on every subscribed spot: empty spots are skipped, and a spot whose player left
        // during the deal now sends its cards back.
        if (player == null) return;

        cardDeal = true;

        if(!taken) {
            PlayerLeftTheSeat();
        }
    }

    void DrawTokens(int amount)
    {
        TokenManager._instance.SetTokenForAmount(amount, this.tokenDrawPosition.position);
    }

    void ShowChatMessage(string msg) {
        if (isTweening) {
            isTweening = false;
        }
        isTweening = true;
        ShowChatBubble(msg);
        StartCoroutine(TweenDisplay(Time.time));
    }

    void MoveTokenToLocation()
    {
        TokenManager._instance.MovePileOfToken(this.tokenDrawPosition.position);
    }

    void ShowChatBubble(string text) {
        chatBubble.SetActive(true);
        chatText.text = text;
    }

    void HideChatBubble() {
        chatBubble.SetActive(false);
        chatText.text = string.Empty;
    }

    IEnumerator TweenDisplay(float startTime) {
        while (true) {
            if (isTweening) {
                // Elapsed time is capped at the duration and the bubble hides once it reaches it:
                // started at 10.0 and checked at 15.2 gives min(5.2, 5) = 5. If isTweening is
                // cleared first, the bubble hides at once.
                float t = Mathf.Min(Time.time - startTime, displayTweenDuration);
                if (t == displayTweenDuration) {
                    HideChatBubble();
                    isTweening = false;
                    break;
                }
            } else {
                HideChatBubble();
                break;
            }
            yield return null;
        }
    }

    public Transform GetHandTransform() {
        return hand.transform;
    }
}
