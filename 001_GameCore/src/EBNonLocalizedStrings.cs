using I2.Loc;

/// <summary>
/// Class that returns the string of terms in the localization setup. In this class, adding terms is required for it to show up in game. 
/// </summary>
public class EBNonLocalizedStrings
{
    /// <summary>
    /// This enum stores all the term names.
    /// This is the same as their IDs in I2 Setup
    /// </summary>
    public enum AllTerms
    {
        CantConnectToInternet, CantConnectToInternetHeader
        , CantConnectToIapStore, CantConnectToIapStoreHeader
        , IapPurchaseFailed, IapPurchaseFailedHeader
    }

    /// <summary>
    /// Pass in an AllTerms enum which we return the string for
    /// </summary>
    /// <param name="term">For which term we need the string.</param> 
    public static string GetString(AllTerms term)
    {
        System.Collections.Generic.List<string> languages = LocalizationManager.GetAllLanguages(true);
        int returnedLanguageIndex = 0;

        //Get the index of the current language
        for (int i = 0; i < languages.Count; i++)
        {
            if (LocalizationManager.CurrentLanguage == languages[i])
            {
                returnedLanguageIndex = i;
                break;
            }
        }

        return LocalizationManager.GetTermData(term.ToString()).GetTranslation(returnedLanguageIndex, null, false);
    }

}
