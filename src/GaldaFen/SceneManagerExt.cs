/*
 * Derives a scene name by cutting the last four characters from the root type's name, so
 * ChoiceDialogRoot gives ChoiceDialog; the suffix itself is not checked.
 */
namespace GaldaFen
{
	public static class SceneManagerExt
    {
        public static string GetSceneName<T>() where T : SceneRoot
        {
	        var type = typeof(T);
	        var classname = type.Name;
	        return classname.Substring(0, classname.Length - "Root".Length);
        }
    }
}
