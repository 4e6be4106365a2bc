/*
 * Displays one leaderboard row. SetEntry copies the score, name and rank into the labels and
 * alternates the background sprite by rank parity. Awake starts a one-time avatar download when an
 * entry with an image URL is already set. UpdateImage fetches the image with BestHTTP and assigns
 * it to the avatar only when a usable texture arrives.
 */
using BestHTTP;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
    [SerializeField] private TMP_Text Score;
    [SerializeField] private Text Name;
    [SerializeField] private RawImage Avatar;
    [SerializeField] private TMP_Text _rankText;
    [SerializeField] private Image _bgImage;
    [SerializeField] private Sprite _bgSprite;
    [SerializeField] private Sprite _altBgSprite;

    private Shared.Scripts.Services.pribevex.Requests.Leaderboard.LeaderboardData.Entry entry;
    
    private bool imageDownloaded;

    public void SetEntry(Shared.Scripts.Services.pribevex.Requests.Leaderboard.LeaderboardData.Entry entry)
    {
        this.entry = entry;

        Score.text = entry.score.ToString();
        Name.text = entry.name;
        _rankText.text = entry.rank.ToString();
        // Even ranks get the alternate sprite: rank 2 uses _altBgSprite and rank 3 uses _bgSprite.
        _bgImage.sprite = entry.rank % 2 == 0 ? _altBgSprite : _bgSprite;
    }
    
    public void Awake() {
        // Runs only if SetEntry came before Awake. LeaderboardPage sets up its clones while they
        // are inactive and activates them afterwards, so Awake sees the entry. The flag keeps the
        // download from starting twice.
        if(!imageDownloaded && entry != null && !string.IsNullOrEmpty(entry.img)) {
            imageDownloaded = true;
            StartCoroutine(UpdateImage());
        }
    }

    IEnumerator UpdateImage()
    {
        HTTPRequest request = null;
        // A malformed URL makes the Uri constructor throw; the routine then ends and the avatar is
        // left as it was.
        try {
            request = new HTTPRequest(new System.Uri(entry.img));
        } catch {
            yield break;
        }
        yield return request.Send();

        if (request.Response == null) {
            yield break;
        }

        var texture = request.Response.DataAsTexture2D;
        
        if (texture == null) {
            yield break;
        }

        // A texture of exactly 8 by 8 pixels is ignored, leaving the avatar unchanged.
        if (texture.width == 8 && texture.height == 8) {
            yield break;
        }

        Avatar.texture = texture;
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
