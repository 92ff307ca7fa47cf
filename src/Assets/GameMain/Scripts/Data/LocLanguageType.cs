// The languages the player can pick; the value is kept in DataAccount.currentLanguage (0, English, is the default)
public enum LocLanguageType
{
    English,
    BrazilianPortuguese,
    Russian,
    French,
    German,
    Italian,
    SpanishLatinAmerica
}
