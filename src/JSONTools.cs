/*
 * Thin LitJson wrappers: encode a string-keyed dictionary to JSON text, and parse JSON text into a
 * JsonData tree.
 */
using System;
using System.Collections.Generic;
using LitJson;

using Type=System.Type;

public static class JSONTools
{
  public static string JSONEncode(IDictionary<string, object> jsonObject)
  {
    return JsonMapper.ToJson(jsonObject);
  }

  public static JsonData JSONDecode(string jsonString)
  {
    JsonReader reader = new JsonReader(jsonString);

    return JsonMapper.ToObject(reader);
  }
}
