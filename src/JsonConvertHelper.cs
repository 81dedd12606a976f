/*
 * Thin wrapper that deserializes a JSON string into T with Newtonsoft.Json.
 */
using System;

public class JsonConvertHelper
{
    public static T Convert<T>(string jsonData) where T : new()
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonData);
    }
}
