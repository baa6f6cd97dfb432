/*
 * One player entry on a home tournament card, showing rank, alias, credits, a message and a
 * thumbnail. The thumbnail comes from its Card's profile texture, either right away or when the
 * card reports it has loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class ED_HomeTournamentCardPlayer : MonoBehaviour
{
    public Text Rank;
    public Text Alias;
    public Text Credits;
    public Text Message;
    public Image Thumbnail;
    public Button Button;
    public int UserId = -1;

    CanvasGroup canvasGroup;
    public HomeCardTournamentPlayer Card;

    void Awake()
    {
        Button = GetComponent<Button>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Hide()
    {
        canvasGroup.alpha = 0;
    }

    /// <summary>
    /// Clears the card's ProfileTextureLoaded flag as it uses it, so the sprite is built once per
    /// load. LoadThumbnail covers a texture that already exists.
    /// </summary>
    void Update()
    {
        if (Card != null && Card.ProfileTextureLoaded)
        {
            Card.ProfileTextureLoaded = false;
            Thumbnail.sprite = Sprite.Create(Card.ProfileTexture, new Rect(0, 0, Card.ProfileTexture.width, Card.ProfileTexture.height), new Vector2(0.5f, 0.5f));
        }
    }

    public void LoadThumbnail()
    {
        if (Card.ProfileTexture != null)
        {
            Thumbnail.sprite = Sprite.Create(Card.ProfileTexture, new Rect(0, 0, Card.ProfileTexture.width, Card.ProfileTexture.height), new Vector2(0.5f, 0.5f));
        }
    }

}
