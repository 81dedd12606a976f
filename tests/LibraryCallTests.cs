/*
 * Calls ExcelTableTools.SetValue on NPOI cells, MaterialReplacerChain and ADTokenData.GetToken
 * directly and checks their results. SetValue gets a property of the local Row class, the row
 * object and a cell. The tests cover typed cells first, then empty, missing, null and mismatched
 * ones.
 */
using System;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using SoftMasking;
using UnityEngine;
using Xunit;

public class LibraryCallTests
{
    class Row
    {
        public string Name { get; set; }
        public int Count { get; set; }
        public float Scale { get; set; }
        public bool On { get; set; }
        public short Small { get; set; }
        public double Ratio { get; set; }
    }

    /// <summary>
    /// Has a fixed order and returns the same material whatever it is given, so the chain's choice
    /// can be told apart by reference.
    /// </summary>
    class Replacer : IMaterialReplacer
    {
        readonly Material m_Result;

        public Replacer(int order, Material result)
        {
            this.order = order;
            m_Result = result;
        }

        public int order { get; private set; }

        public Material Replace(Material material)
        {
            return m_Result;
        }
    }

    static bool Set(Row row, string property, ICell cell)
    {
        // Looks up the named Row property by reflection and returns the success flag of SetValue.
        return ExcelTableTools.SetValue(typeof(Row).GetProperty(property), row, cell);
    }

    [Fact]
    public void SetValueWritesTypedCells()
    {
        IRow sheetRow = new HSSFWorkbook().CreateSheet("t").CreateRow(0);
        sheetRow.CreateCell(0).SetCellValue("apple");
        sheetRow.CreateCell(1).SetCellValue(3.9);
        sheetRow.CreateCell(2).SetCellValue(2.5);
        sheetRow.CreateCell(3).SetCellValue(-2);
        sheetRow.CreateCell(4).SetCellValue(7);
        sheetRow.CreateCell(5).SetCellValue(true);
        Row row = new Row();

        Assert.True(Set(row, "Name", sheetRow.GetCell(0)));
        Assert.True(Set(row, "Count", sheetRow.GetCell(1)));
        Assert.True(Set(row, "Scale", sheetRow.GetCell(2)));
        Assert.True(Set(row, "On", sheetRow.GetCell(3)));
        Assert.True(Set(row, "Small", sheetRow.GetCell(4)));

        Assert.Equal("apple", row.Name);
        // The numeric cell 3.9 gives a Count of 3, so the fraction is dropped. A numeric -2 sets
        // On to true, and 7 becomes the short 7.
        Assert.Equal(3, row.Count);
        Assert.Equal(2.5f, row.Scale);
        Assert.True(row.On);
        Assert.Equal((short)7, row.Small);
        Assert.True(Set(row, "On", sheetRow.GetCell(5)));
        Assert.True(row.On);
    }

    [Fact]
    public void SetValueFallsBackOnEmptyOrWrongCells()
    {
        IRow sheetRow = new HSSFWorkbook().CreateSheet("t").CreateRow(0);
        sheetRow.CreateCell(0).SetCellValue(5);
        sheetRow.CreateCell(1).SetCellValue("five");
        Row row = new Row { Name = "x", Count = 1, Scale = 1f, On = true, Small = 1, Ratio = 1 };

        Assert.True(Set(row, "Name", sheetRow.GetCell(0)));
        Assert.True(Set(row, "Count", sheetRow.GetCell(1)));
        // Cell 9 was never created and Small gets a null cell, yet both calls succeed and reset
        // the value to zero. Text in a number or bool property gives 0 or false, and a number in
        // Name gives an empty string. Only the double Ratio reports failure and keeps its value of
        // 1.
        Assert.True(Set(row, "Scale", sheetRow.GetCell(9)));
        Assert.True(Set(row, "On", sheetRow.GetCell(1)));
        Assert.True(Set(row, "Small", null));
        Assert.False(Set(row, "Ratio", sheetRow.GetCell(0)));

        Assert.Equal("", row.Name);
        Assert.Equal(0, row.Count);
        Assert.Equal(0f, row.Scale);
        Assert.False(row.On);
        Assert.Equal((short)0, row.Small);
        Assert.Equal(1, row.Ratio);
    }

    [Fact]
    public void ChainTakesLowestOrderAndFirstReplacement()
    {
        Material low = new Material();
        Material high = new Material();
        MaterialReplacerChain chain = new MaterialReplacerChain(
            new IMaterialReplacer[] { new Replacer(5, high), new Replacer(-1, null) },
            new Replacer(2, low));

        // Sorted by order, the members are -1, 2 and 5, and the chain's order is the lowest of
        // these. The -1 replacer returns null, so the expected result is low from order 2 rather
        // than high from order 5.
        Assert.Equal(-1, chain.order);
        Assert.Same(low, chain.Replace(new Material()));
    }

    [Fact]
    public void GetTokenAnswersThroughNativeStandIn()
    {
        // GetToken with "x" is expected to return false when run here.
        Assert.False(ADTokenData.GetToken("x"));
    }
}
