// Replacement for the JSON library that the scripts call (JSONObject, ExJSON): only the called
// members, handing the work on to System.Text.Json.
using System.Text.Json.Nodes;

public class JSONObject {
    internal readonly JsonNode node;

    internal JSONObject(JsonNode node) {
        this.node = node;
    }

    public JSONObject(int value) {
        node = JsonValue.Create(value);
    }

    public JSONObject this[string key] {
        get { return new JSONObject(node[key]); }
        set { node[key] = value.node; }
    }

    public int ToInt() {
        return node.GetValue<int>();
    }
}

public static class ExJSON {
    public static JSONObject JsonDecode(string json) {
        return new JSONObject(JsonNode.Parse(json));
    }

    public static string JsonEncode(JSONObject obj) {
        return obj.node.ToJsonString();
    }
}
