/*
 * Declares an action type that adds no fields to GameAction.
 */
namespace CatGame.Scripts.Logic.Actions
{
    public class ConfigureCatteryAction : GameAction
    {
    }
}
