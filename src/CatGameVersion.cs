/// <summary>
/// The running app's version, compared with the lowest version the backend still accepts.
/// </summary>
public static class CatGameVersion
{
    public const int CURRENT_MAJOR_VERSION = BuildVersion.Major;
    public const int CURRENT_MINOR_VERSION = BuildVersion.Minor;
}
