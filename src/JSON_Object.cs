using System.Text.Json;

/// <summary>
/// A JSON object of the web service's answers. getString gives a string value as it is and any
/// other value (a nested object, an array, a number) as its JSON text, so nested answers are
/// parsed again from that text.
/// </summary>
public class JSON_Object
{
    JsonElement element;

    public JSON_Object(string json)
    {
        element = JsonDocument.Parse(json).RootElement.Clone();
    }

    public string getString(string key)
    {
        return Text(element.GetProperty(key));
    }

    public static string Text(JsonElement value)
    {
        return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
    }

    public override string ToString()
    {
        return element.GetRawText();
    }
}
