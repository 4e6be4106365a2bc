namespace CatGame.Scripts.Logic
{
    /// <summary>
    /// A card component that scores its cattery card itself.
    /// </summary>
    public interface ICatScore
    {
        int CalcScore(GameCatteryCard card, GameState gameState, int owningPlayerIndex);
    }
}
