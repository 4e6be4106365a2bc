/*
 * A Zenject IInitializable whose Initialize hook does nothing.
 */
using Zenject;

public class PushWooshService : IInitializable
{
    public void Initialize()
    {
    }
}
