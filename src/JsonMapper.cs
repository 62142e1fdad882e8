/*
 * Thin wrapper over LitJson that adds converters for float and long and reports parse failures
 * with the input text.
 */
using System;

public class JsonMapper
{
    /// <summary>
    /// Runs before any member here is first used, so floats are written as doubles, doubles are
    /// read into float fields and ints are read into long fields.
    /// </summary>
    static JsonMapper()
    {
        LitJson.JsonMapper.RegisterExporter<float>((obj, writer) => writer.Write(Convert.ToDouble(obj)));
        LitJson.JsonMapper.RegisterImporter<double, float>((value) => { return Convert.ToSingle(value); });
        LitJson.JsonMapper.RegisterImporter<int, long>((value) => { return Convert.ToInt64(value); });
    }

    public static LitJson.JsonData ToObject(string json)
    {
        return LitJson.JsonMapper.ToObject(json);
    }

    public static T ToObject<T>(string json)
    {
        try
        {
            return LitJson.JsonMapper.ToObject<T>(json);
        }
        catch (Exception)
        {
            throw new Exception(json);
        }
    }

    public static string ToJson(System.Object obj)
    {
        return LitJson.JsonMapper.ToJson(obj);
    }
}
