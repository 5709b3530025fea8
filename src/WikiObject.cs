/// <summary>
/// Plain data holder with a single public objectTemplateFile string.
/// </summary>
public class WikiObject
{
    public string objectTemplateFile;
}
