using System.IO;
using SimpleJSON;
using Xunit;

public class SimpleJSONTests {
	[Fact]
	public void ParsesReadsEditsWritesAndSerializes() {
		JSONNode n = JSON.Parse(@"{ ""name"": ""say \""hi\""\n\u0041"", ""n"": 5, ""f"": -1.5,
			""ok"": true, ""list"": [1, ""x"", {""k"": 2}], ""sub"": {""deep"": ""v""} }");
		Assert.Equal("say \"hi\"\nA", n["name"].Value);
		Assert.Equal(5, n["n"].AsInt);
		Assert.Equal(-1.5f, n["f"].AsFloat);
		Assert.True(n["ok"].AsBool);
		Assert.Equal(3, n["list"].AsArray.Count);
		Assert.Equal("x", n["list"][1].Value);
		Assert.Equal(2, n["list"][2]["k"].AsInt);
		Assert.Equal("v", n["sub"]["deep"].Value);
		// Integer indexing follows insertion order, so index 5 is "sub", the sixth key.
		Assert.Equal("v", n[5][0].Value);
		JSONNode missing = n["missing"];
		Assert.True(missing == null);
		Assert.Equal("", missing.Value);
		Assert.Equal(6, n.Count);
		// The missing node compares equal to null, yet setting its Value inserts it under that
		// key, so Count goes from 6 to 7.
		missing.Value = "added";
		Assert.Equal("added", n["missing"].Value);
		Assert.Equal(7, n.Count);
		Assert.Equal("added", n.Remove("missing").Value);
		// Once "missing" is gone, index 1 is "n", whose value reads as the text "5".
		Assert.Equal("5", n.Remove(1).Value);
		JSONNode sub = n["sub"];
		Assert.Same(sub, n.Remove(sub));
		Assert.Equal(4, n.Count);
		Assert.True(n["sub"] == null);
		// After "n" and "sub" are removed, "f" has moved to index 1.
		Assert.Equal("-1.5", n[1].Value);
		n["f"] = "2.5";
		Assert.Equal(4, n.Count);
		foreach (string text in new[] { n.ToString(), n.ToString("") }) {
			JSONNode back = JSON.Parse(text);
			Assert.Equal(4, back.Count);
			Assert.Equal("say \"hi\"\nA", back["name"].Value);
			Assert.Equal(2.5f, back["f"].AsFloat);
			Assert.Equal("x", back["list"][1].Value);
			Assert.Equal(2, back["list"][2]["k"].AsInt);
		}
		JSONClass o = new JSONClass();
		o["i"] = "5";
		o["s"] = "abc";
		MemoryStream stream = new MemoryStream();
		o.Serialize(new BinaryWriter(stream));
		BinaryReader r = new BinaryReader(new MemoryStream(stream.ToArray()));
		Assert.Equal(2, r.ReadByte());
		Assert.Equal(2, r.ReadInt32());
		Assert.Equal("i", r.ReadString());
		Assert.Equal(4, r.ReadByte());
		// The text "5" comes back as an Int32, while "abc" stays a string.
		Assert.Equal(5, r.ReadInt32());
		Assert.Equal("s", r.ReadString());
		Assert.Equal(3, r.ReadByte());
		Assert.Equal("abc", r.ReadString());
	}
}
