public class TextUtil
{
    /// <summary>
    /// Replaces the variable {name} in template with value, e.g. "in {DAYS}" with DAYS = "3 Days".
    /// </summary>
    public static string SetVariable(string template, string name, string value)
    {
        return template.Replace("{" + name + "}", value);
    }
}
