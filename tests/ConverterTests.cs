using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConverterTests
{
    [Fact]
    public void Vector3IsWrittenRoundedToThreeDecimals()
    {
        string json = JsonConvert.SerializeObject(new Vector3(1.23456f, 0f, -2.0004f), new Vector3Converter());
        Assert.Equal("{\"x\":1.235,\"y\":0.0,\"z\":-2.0}", json);
    }
}
