/*
 * Calls a TextSheetData's cell parsers directly with good, malformed and empty cells. Bad numbers,
 * out-of-range values and wrong part counts give zero, a zero vector or white. Lists drop or keep
 * empty entries depending on the element type.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class SheetParserTests
{
    [Fact]
    public void SheetCellParsersHandleMalformedAndEmptyCells()
    {
        TextSheetData sheet = new TextSheetData();
        Assert.Equal(12, sheet.GetInt32("12"));
        Assert.Equal(0, sheet.GetInt32("x"));
        // A value beyond the Int32 range gives 0; 256 does the same for a byte.
        Assert.Equal(0, sheet.GetInt32("99999999999"));
        Assert.Equal(0, sheet.GetByte("256"));
        Assert.Equal(0.2f, sheet.GetFloat("0.2"));
        Assert.Equal(0f, sheet.GetFloat("?"));
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // Under a culture that writes decimals with a comma, "0.2" still reads as 0.2.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(0.2f, sheet.GetFloat("0.2"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.True(sheet.GetBoolean("1") && sheet.GetBoolean("false"));
        Assert.False(sheet.GetBoolean("0") || sheet.GetBoolean(""));

        Assert.Equal(new Vector2(1.5f, 2), sheet.GetVector2("1.5:2", ":"));
        // A vector needs exactly its own part count, so three parts or one part give Vector2.zero.
        Assert.Equal(Vector2.zero, sheet.GetVector2("1:2:3", ":"));
        Assert.Equal(Vector2.zero, sheet.GetVector2("0", ":"));
        Assert.Equal(new Vector3(1, 2, 3), sheet.GetVector3("1:2:3", ":"));
        Assert.Equal(Vector3.zero, sheet.GetVector3("1:2", ":"));
        Color color = sheet.GetColor("255:51:0", ":");
        // Parts run from 0 to 255 and are scaled to 0..1, so 51 becomes 0.2; alpha is 1.
        Assert.Equal(new[] { 1f, 0.2f, 0f, 1f }, new[] { color.r, color.g, color.b, color.a });
        Assert.Equal(Color.white, sheet.GetColor("1:2", ":"));
        Assert.Equal(Color.white, sheet.GetColor("", ":"));

        // Number lists drop empty entries, while string lists keep them; 300 becomes 0 in a byte
        // list.
        Assert.Equal(new List<int> { 1, 2 }, sheet.GetIntList("1,,2,", ","));
        Assert.Equal(new List<float> { 0.5f }, sheet.GetFloatList("0.5", ","));
        Assert.Equal(new List<byte> { 3, 0 }, sheet.GetByteList("3,300", ","));
        Assert.Equal(new List<string> { "a", "", "b" }, sheet.GetStringList("a,,b", ","));
        // Nested lists split on ";" and then on ",". An empty group stays as an empty list, but
        // the empty entry in "a," is dropped.
        Assert.Equal(new[] { "1,2", "", "3" }, sheet.GetIntListList("1,2;;3", ";", ",").Select(l => string.Join(",", l.list)));
        Assert.Equal(new[] { "a", "b" }, sheet.GetStringListList("a,;b", ";", ",").Select(l => string.Join(",", l.list)));
        Assert.Equal(new[] { "0.5,1" }, sheet.GetFloatListList("0.5,1", ";", ",").Select(l => string.Join(",", l.list)));
        Assert.Equal(new[] { "1,2" }, sheet.GetByteListList("1,2", ";", ",").Select(l => string.Join(",", l.list)));
    }
}
