/*
 * Adds extension methods so a JSONObject encodes and a string decodes by forwarding to ExJSON.
 */
using UnityEngine;
using UnityEngine.Events;

public static class ExJSONExtensions
{
    public static string ToJson(this JSONObject obj)
    {
        return ExJSON.JsonEncode(obj);
    }

    public static JSONObject ToJsonObject(this string json)
    {
        return ExJSON.JsonDecode(json);
    }
}
