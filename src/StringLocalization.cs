/// <summary>
/// A localized text whose {TAG} placeholders can be replaced.
/// </summary>
public class StringLocalization
{
    string text;

    public StringLocalization(string text)
    {
        this.text = text;
    }

    public void ReplaceTag(string tag, string value)
    {
        text = text.Replace("{" + tag + "}", value);
    }

    public override string ToString()
    {
        return text;
    }

    public static implicit operator string(StringLocalization localization)
    {
        return localization == null ? null : localization.text;
    }
}
