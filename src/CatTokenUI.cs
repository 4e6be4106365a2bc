/*
 * Shows the cat token beside the grid, at the blocker's column or row taken from the game state,
 * with an arrow image showing which of the two it targets. Mount places the token instantly and
 * MoveTo tweens it there. Both go through SetPosition, which also records ColRow and ColRowIndex.
 * The token can switch to a sad sprite and tint, dim when it is out of play, and sends
 * CatTokenTappedMsg upward when tapped.
 */
using CatGame.Scripts.Logic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CatTokenUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField, Required] private Image RowImage = null;
    [SerializeField, Required] private Image ColImage = null;
    [SerializeField, Required] private Image TokenImage= null;
    [SerializeField, Required] private Sprite TokenNormal = null;
    [SerializeField, Required] private Sprite TokenSad = null;
    [SerializeField] private Color TokenSadTint;
    
    private static readonly Vector2 _catTokenColOffset = new Vector2(0,100);
    private static readonly Vector2 _catTokenRowOffset = new Vector2(-85,0);

    public int ColRowIndex { get; private set; }
    public GameGrid.ColRow ColRow { get; private set; }

    /// <summary>
    /// Column targets sit 100 units above grid row 2, the top row, and row targets sit 85 units
    /// left of grid column 0. For example, Col 1 becomes grid (1,2) plus (0,100), and Row 2 becomes
    /// grid (0,2) plus (-85,0).
    /// </summary>
    public static Vector3 CalculatePosition(GameGrid.ColRow colRow, int colRowIndex)
    {
        var col = colRow == GameGrid.ColRow.Col ? colRowIndex : 0;
        var row = colRow == GameGrid.ColRow.Row ? colRowIndex : 2;
        var offset = colRow == GameGrid.ColRow.Col ? _catTokenColOffset : _catTokenRowOffset;
        var position = CatGrid.CalculateGridPosition(col, row);
        position.y += offset.y;
        position.x += offset.x;
        return position;
    }

    private void SetPosition(GameGrid.ColRow colRow, int colRowIndex, System.Action<Vector3> moveToken)
    {
        // A None position leaves the token, its arrows and the stored ColRow and ColRowIndex
        // unchanged.
        if (colRow == GameGrid.ColRow.None)
        {
            return;
        }

        ColRow = colRow;
        ColRowIndex = colRowIndex;

        
        // enable arrows depending on selected move
        RowImage.gameObject.SetActive(colRow == GameGrid.ColRow.Row);
        ColImage.gameObject.SetActive(colRow == GameGrid.ColRow.Col);

        // move near the gameboard
        var newPos = CalculatePosition(colRow, colRowIndex);

        // The caller decides how the token reaches the position: Mount sets it directly, while
        // MoveTo tweens it.
        moveToken(newPos);
    }

    public void SetSad(bool isSad)
    {
        var tokenSprite = isSad ? TokenSad : TokenNormal;
        TokenImage.sprite = tokenSprite;

        // The current alpha is kept, so a token dimmed by SetInPlay stays dimmed while its colour
        // tint changes.
        var alpha = TokenImage.color.a;
        var tint = isSad ? TokenSadTint : Color.white;
        tint.a = alpha;
        TokenImage.DOColor(tint, 0.3f);
    }

    public void SetInPlay(bool inPlay)
    {
        // Arrows are hidden when the token leaves play but are not shown again here when it
        // returns; the next SetPosition brings them back.
        if (!inPlay)
        {
            RowImage.gameObject.SetActive(false);
            ColImage.gameObject.SetActive(false);
        }

        // Out of play the token fades to 0.3 alpha rather than disappearing completely.
        var endFade = inPlay ? 1.0f : 0.3f;
        TokenImage.DOFade(endFade, 0.2f);
    }

    public void MoveTo(GameGrid.ColRow colRow, int colRowIndex, float delay = 0.0f) 
    {
        SetPosition(colRow, colRowIndex, newPos =>
        {
            // The delay holds the 0.5 s move back until after other animations have had time to
            // play.
            transform.DOLocalMove(newPos, 0.5f).SetEase(Ease.OutSine).SetDelay(delay);
        });
    }

    public void Mount(GameStateManager gameStateManager)
    {
        var blocker = gameStateManager.CurrentState.Current.Blocker;
        SetPosition(blocker.ColRow, blocker.ColRowIndex, newPos =>
        {
            transform.localPosition = newPos;
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameMessage.SendMsgUp(gameObject, new CatTokenTappedMsg());
    }
}
