/*
 * Maps the device language to short language codes. The current language comes from a direct
 * numeric cast of Unity's system language. IsoCode translates each member to a code string, logs
 * an error and returns null for the unknown markers, and falls back to English for any member not
 * listed.
 */
namespace DalviTec
{
	public static class LanguageExtensions
	{
		/// <summary>
		/// The cast assumes NMSystemLanguage shares its numeric values with UnityEngine.SystemLanguage;
		/// reordering the enum would map the device language to the wrong member.
		/// </summary>
		public static NMSystemLanguage CurrentSystemLanguage => (NMSystemLanguage)UnityEngine.Application.systemLanguage;

		public static string IsoCode(this NMSystemLanguage language)
		{
			// Codes are returned exactly as written and mix forms such as "es-ES", "zhtw" and
			// "zhcn", so any comparison must use these exact strings.
			return language switch
			{
				NMSystemLanguage.Afrikaans => "af", 
				NMSystemLanguage.Arabic => "ar", 
				NMSystemLanguage.Basque => "eu", 
				NMSystemLanguage.Belarusian => "be", 
				NMSystemLanguage.Bulgarian => "bg", 
				NMSystemLanguage.Catalan => "ca", 
				NMSystemLanguage.Chinese => "zhtw", 
				NMSystemLanguage.Czech => "cs", 
				NMSystemLanguage.Danish => "da", 
				NMSystemLanguage.Dutch => "nl", 
				NMSystemLanguage.English => "en", 
				NMSystemLanguage.Estonian => "et", 
				NMSystemLanguage.Faroese => "fo", 
				NMSystemLanguage.Finnish => "fi", 
				NMSystemLanguage.French => "fr", 
				NMSystemLanguage.German => "de", 
				NMSystemLanguage.Greek => "el", 
				NMSystemLanguage.Hebrew => "he", 
				NMSystemLanguage.Hugarian => "hu", 
				NMSystemLanguage.Icelandic => "is", 
				NMSystemLanguage.Indonesian => "id", 
				NMSystemLanguage.Italian => "it", 
				NMSystemLanguage.Japanese => "jp", 
				NMSystemLanguage.Korean => "kr", 
				NMSystemLanguage.Latvian => "lv", 
				NMSystemLanguage.Lithuanian => "lt", 
				NMSystemLanguage.Norwegian => "no", 
				NMSystemLanguage.Polish => "pl", 
				NMSystemLanguage.Portuguese => "pt", 
				NMSystemLanguage.Romanian => "ro", 
				NMSystemLanguage.Russian => "ru", 
				NMSystemLanguage.SerboCroatian => "sr", 
				NMSystemLanguage.Slovak => "sk", 
				NMSystemLanguage.Slovenian => "sl", 
				NMSystemLanguage.Spanish => "es-ES", 
				NMSystemLanguage.Swedish => "sv", 
				NMSystemLanguage.Thai => "th", 
				NMSystemLanguage.Turkish => "tr", 
				NMSystemLanguage.Ukrainian => "uk", 
				NMSystemLanguage.Vietnamese => "vi", 
				NMSystemLanguage.SimplifiedChinese => "zhcn", 
				NMSystemLanguage.Unknown => LogUnknownLanguage(), 
				NMSystemLanguage.Noof => LogUnknownLanguage(), 
				_ => "en", 
			};
		}

		/// <summary>
		/// Returns null rather than a fallback, so IsoCode gives null for Unknown and Noof, while
		/// unlisted members get "en".
		/// </summary>
		private static string LogUnknownLanguage()
		{
			UnityEngine.Debug.LogError("Unkown language code");
			return null;
		}
	}
}
