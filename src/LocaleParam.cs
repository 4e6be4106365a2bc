/// <summary>
/// Pairs a value with its placeholder token; name "count" gives token "[[count]]".
/// </summary>
public class LocaleParam
{
    private const string TokenPattern = "[[{0}]]";
    public string ParamToken;
    public object Value;

    public LocaleParam(string name, object value)
    {
        ParamToken = string.Format(TokenPattern, name);
        Value = value;
    }
}
