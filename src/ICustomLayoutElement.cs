/// <summary>
/// A UI element that lays itself out again after the resolution changes.
/// </summary>
public interface ICustomLayoutElement
{
    void DoLayout();
}
