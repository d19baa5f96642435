using System.Text.Json;

/// <summary>
/// A JSON array of the web service's answers; getString(i) reads as JSON_Object.getString does.
/// </summary>
public class JSONArray
{
    JsonElement element;

    public JSONArray(string json)
    {
        element = JsonDocument.Parse(json).RootElement.Clone();
    }

    public int length()
    {
        return element.GetArrayLength();
    }

    public string getString(int index)
    {
        return JSON_Object.Text(element[index]);
    }
}
