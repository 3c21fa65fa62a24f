// 言語コード (LanguageSOのlangCode, PlayerPrefsの"lang")
public enum LanguageCode
{
    ja,
    en
}
