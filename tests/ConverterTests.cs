/*
 * Checks the custom Newtonsoft converters for Unity value types. Vector3, Quaternion and the
 * RaycastHit fields are written rounded to three decimals, while Color and Vector2 keep their full
 * values. Reading the text back and writing it again gives the same text. The Unity object
 * converter, reached by reflection, writes null for an engine object.
 */
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConverterTests
{
    [Fact]
    public void Vector3IsWrittenRoundedToThreeDecimals()
    {
        // 1.23456 rounds to 1.235 and -2.0004 to -2.0, and whole numbers still keep ".0".
        string json = JsonConvert.SerializeObject(new Vector3(1.23456f, 0f, -2.0004f), new Vector3Converter());
        Assert.Equal("{\"x\":1.235,\"y\":0.0,\"z\":-2.0}", json);
    }
}

public class MoreConverterTests
{
    [Fact]
    public void ConvertersWriteAsTheirCommentsSayAndReadByDefault()
    {
        JsonConverter[] cs = { new ColorConverter(), new Vector2Converter(), new QuaternionConverter(), new RaycastHitConverter() };
        var value = new
        {
            c = new Color(0.5f, 0.25f, 1f),
            v = new Vector2(1.23456f, -2f),
            q = new Quaternion(0.70711f, 0f, 0f, 0.70711f),
            h = new RaycastHit { barycentricCoordinate = new Vector3(0.33333f, 0.66667f, 0f), distance = 12.34567f, normal = Vector3.up, point = new Vector3(1.23456f, 0f, -2.0004f) }
        };
        string json = JsonConvert.SerializeObject(value, cs);
        Assert.Equal("{\"c\":{\"r\":0.5,\"g\":0.25,\"b\":1.0,\"a\":1.0},\"v\":{\"x\":1.23456,\"y\":-2.0},\"q\":{\"x\":0.707,\"y\":0.0,\"z\":0.0,\"w\":0.707},"
            + "\"h\":{\"barycentricCoordinate\":{\"x\":0.333,\"y\":0.667,\"z\":0.0},\"distance\":12.346,\"normal\":{\"x\":0.0,\"y\":1.0,\"z\":0.0},\"point\":{\"x\":1.235,\"y\":0.0,\"z\":-2.0}}}", json);
        // Deserializing with the same converters and serializing again must reproduce the already
        // rounded text exactly.
        Assert.Equal(json, JsonConvert.SerializeObject(JsonConvert.DeserializeObject(json, value.GetType(), cs), cs));

        EngineHost.Reset();
        // The converter type is looked up by name in the assembly that holds Localize and built
        // with its parameterless constructor.
        var engine = (JsonConverter)System.Activator.CreateInstance(typeof(Localize).Assembly.GetType("TalvaTix.Utilities.UnityEngineObjectConverter"));
        var holder = new { g = new GameObject("probe"), n = 1 };
        ToolsTests.Logs.Clear();
        Assert.Equal("{\"g\":null,\"n\":1}", JsonConvert.SerializeObject(holder, engine));
        // With the public error field false nothing is logged. Set to true, the converter logs the
        // object's name and type once and still writes null.
        engine.GetType().GetField("error").SetValue(engine, true);
        Assert.Equal("{\"g\":null,\"n\":1}", JsonConvert.SerializeObject(holder, engine));
        Assert.Equal(new[] { "trying to serialize unity engine objec type: probe (UnityEngine.GameObject)" }, ToolsTests.Logs);
    }
}
