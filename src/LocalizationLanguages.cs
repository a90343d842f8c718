/*
 * The text languages; the name is the file under Resources/Languages. The value is stored as the
 * user's language, where 1 (English) is the default.
 */
public enum LocalizationLanguages
{
	Gibberish,
	English,
	Spanish,
	French,
	BRPortuguese,
	Italian,
	German,
	Chinese,
	Russian,
	Korean,
	Japanese
}
