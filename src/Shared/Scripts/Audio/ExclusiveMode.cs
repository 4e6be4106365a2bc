namespace Shared.Scripts.Audio
{
    /// <summary>
    /// What a sound effect does when a matching clip is already playing: nothing, skip itself, or fade the
    /// playing one out. Stored by number in the SFX repository, so the order stays.
    /// </summary>
    public enum ExclusiveMode
    {
        None,
        PreventSelf,
        StopOthers
    }
}
