/// <summary>
/// Static state shared across scenes. isInEditMode and clickedOnGUI gate jewel picking, and other
/// flags cover sticker modes, menu locks and unlocking everything. sceneToLoad is -1 until set. It
/// also holds the language codes that the translation tool iterates, translation keys excluded from
/// saving, and store pages used for rating on each platform.
/// </summary>
public static class GlobalVariables
{
	public static bool isInEditMode;

	public static bool stickerScaleMode;

	public static bool stickerRotateMode;

	public static bool clickedOnGUI;

	public static bool lockMenu;

	public static bool unlockAll;

    public static bool dontLoaFbNative;

	public static int sceneToLoad = -1;

	public static string[] allLanguages = new string[]
    {
        "ar",
        "el",
        "fr",
		"de",
		"ita",
        "pt",
        "es",
        "eng",
        "usa",
        "ar",
        "rs",
        "pl",
        "tr",
        "ru",
        "id",
		"jp",
		"ko",
		"ms",
		"se",
		"zh"

    };


	public static string[] translationsNotToSave = new string[]
	{
		"_message"		
	};

	public static string rateUrlANDROID = "https://play.google.com/store/apps/details?id=com.Fashion.Nails.Girls.Game";

	public static string rateUrlIOS = "https://itunes.apple.com/us/app/fashion-nail-art-designs-game/id1017657109?ls=1&mt=8";

}
