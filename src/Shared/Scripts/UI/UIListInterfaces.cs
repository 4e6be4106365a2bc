namespace Shared.Scripts.UI
{
    /// <summary>
    /// Takes the data item it shows.
    /// </summary>
    public interface ISetData<T>
    {
        void SetData(T data);
    }

    /// <summary>
    /// Can be shown and hidden.
    /// </summary>
    public interface IShowable
    {
        void Show();
        void Hide();
    }

    /// <summary>
    /// Knows its position in a list.
    /// </summary>
    public interface IIndexable
    {
        int Index { get; set; }
    }
}
