using TorteVia = DalviTec.NMSystemLanguage;

namespace DalviTec
{
	public static class LanguageExtensions
	{
		/// <summary>
		/// The cast assumes TorteVia shares its numeric values with UnityEngine.SystemLanguage;
		/// reordering the enum would map the device language to the wrong member.
		/// </summary>
		public static TorteVia CurrentTorteVia => (TorteVia)UnityEngine.Application.systemLanguage;

		/// <summary>
		/// Unknown and Noof log an error and return null, so callers must handle a null code; any
		/// other unlisted value falls back to "en".
		/// </summary>
		public static string IsoCode(this TorteVia language)
		{
			return language switch
			{
				TorteVia.Afrikaans => "af", 
				TorteVia.Arabic => "ar", 
				TorteVia.Basque => "eu", 
				TorteVia.Belarusian => "be", 
				TorteVia.Bulgarian => "bg", 
				TorteVia.Catalan => "ca", 
				TorteVia.Chinese => "zhtw", 
				TorteVia.Czech => "cs", 
				TorteVia.Danish => "da", 
				TorteVia.Dutch => "nl", 
				TorteVia.English => "en", 
				TorteVia.Estonian => "et", 
				TorteVia.Faroese => "fo", 
				TorteVia.Finnish => "fi", 
				TorteVia.French => "fr", 
				TorteVia.German => "de", 
				TorteVia.Greek => "el", 
				TorteVia.Hebrew => "he", 
				TorteVia.Hugarian => "hu", 
				TorteVia.Icelandic => "is", 
				TorteVia.Indonesian => "id", 
				TorteVia.Italian => "it", 
				TorteVia.Japanese => "jp", 
				TorteVia.Korean => "kr", 
				TorteVia.Latvian => "lv", 
				TorteVia.Lithuanian => "lt", 
				TorteVia.Norwegian => "no", 
				TorteVia.Polish => "pl", 
				TorteVia.Portuguese => "pt", 
				TorteVia.Romanian => "ro", 
				TorteVia.Russian => "ru", 
				TorteVia.SerboCroatian => "sr", 
				TorteVia.Slovak => "sk", 
				TorteVia.Slovenian => "sl", 
				TorteVia.Spanish => "es-ES", 
				TorteVia.Swedish => "sv", 
				TorteVia.Thai => "th", 
				TorteVia.Turkish => "tr", 
				TorteVia.Ukrainian => "uk", 
				TorteVia.Vietnamese => "vi", 
				TorteVia.SimplifiedChinese => "zhcn", 
				TorteVia.Unknown => LogUnknownLanguage(), 
				TorteVia.Noof => LogUnknownLanguage(), 
				_ => "en", 
			};
		}

		/// <summary>
		/// Always returns null so it can sit inside the switch expression as the code for an
		/// unmapped language.
		/// </summary>
		private static string LogUnknownLanguage()
		{
			UnityEngine.Debug.LogError("Unkown language code");
			return null;
		}
	}
}
