/*
 * Checks Module1's type helpers against small known types. It covers host type names built from
 * CLR names, the value, delegate, nullable and jagged type rules, and parsing of array ranks. It
 * also covers row-major flat indexing, discovery of members and namespaces across inherited
 * interfaces, and COM interface queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

// The module's state is global, as in the host: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class TypeTests
{
    /// <summary>
    /// A user struct, the one case where the non-primitive value type check is true.
    /// </summary>
    public struct Point { public int X; }

    /// <summary>
    /// An enum is a value type, yet it is not counted as non-primitive.
    /// </summary>
    public enum Color { Red }

    public interface IBase
    {
        int Size { get; }
        event EventHandler Changed;
        void Run();
    }

    /// <summary>
    /// Inherits Run, Size and Changed, so discovery must walk the base interfaces to find them.
    /// </summary>
    public interface IDerived : IBase
    {
        void Stop();
    }

    [ComVisible(true), Guid("5B0E1C4A-3C1D-4E8F-9A0B-1C2D3E4F5A6B")]
    public interface IVisible
    {
        void Touch();
    }

    /// <summary>
    /// Declares the same member as IVisible but is not implemented by Visible, so a match must go
    /// by interface, not by signature.
    /// </summary>
    [ComVisible(true), Guid("6C1F2D5B-4D2E-4F90-AB1C-2D3E4F5A6B7C")]
    public interface IAbsent
    {
        void Touch();
    }

    [ComVisible(true)]
    public class Visible : IVisible
    {
        public void Touch() { }
    }

    [Fact]
    public void TypeNamesAndRules()
    {
        // The generic type loses its namespace and arity suffix, dots in the argument become *,
        // and the arguments go in angle brackets.
        Assert.Equal("List<System*Int32>", Module1.ToMatlabTypeName("System.Collections.Generic.List`1[System.Int32]"));
        Assert.True(Module1.IsNonPrimitiveValueType(typeof(Point)));
        Assert.False(Module1.IsNonPrimitiveValueType(typeof(int)));
        Assert.False(Module1.IsNonPrimitiveValueType(typeof(Color)));
        Assert.True(Module1.IsDelegateType(typeof(Action)));
        Assert.False(Module1.IsDelegateType(typeof(string)));
        Assert.False(Module1.IsMatlabClassAdaptor(typeof(string)));
        Assert.False(Module1.IsComObject(new object()));
        // A by-ref Nullable still counts, so the by-ref wrapper is looked through.
        Assert.True(Module1.IsNullableType(typeof(int?).MakeByRefType()));
        Assert.False(Module1.IsNullableType(typeof(List<int>)));
        Assert.True(Module1.IsJaggedArray(typeof(int[][])));
        Assert.False(Module1.IsJaggedArray(typeof(int[,])));
    }

    [Fact]
    public void TypeNamesOfNestedGenericAndDottedNames()
    {
        // For a nested generic the outer namespace is dropped and + becomes *, while a nested
        // argument keeps its +.
        Assert.Equal("Outer*Inner<System*Int32>", Module1.ToMatlabTypeName("NS.Outer`1+Inner[System.Int32]"));
        // A non-generic name keeps its namespace, with * for each dot.
        Assert.Equal("System*String", Module1.ToMatlabTypeName("System.String"));
        Assert.Equal("List<NS*Shell+Plain>", Module1.ToMatlabTypeName("System.Collections.Generic.List`1[NS.Shell+Plain]"));
        Assert.Equal("List", Module1.ToMatlabTypeName("System.Collections.Generic.List`1"));
        // Null passes through as null.
        Assert.Null(Module1.ToMatlabTypeName(null));
        Assert.False(Module1.IsMatlabClassAdaptor(typeof(TypeTests)));
    }

    [Fact]
    public void ArrayShapes()
    {
        ulong dims = 0;
        bool rectangular;
        // Two jagged levels are peeled down to int and counted in dims, and rectangular stays
        // false.
        Assert.Equal(typeof(int), Module1.GetArrayElementType(typeof(int[][]), &dims, &rectangular));
        Assert.Equal(2ul, dims);
        Assert.False(rectangular);
        // Rank 2 of the outer array plus one jagged level gives 3.
        Assert.Equal(3, Module1.CountArrayDimensions(new int[1, 1][]));
        int[,] grid = new int[2, 3];
        // Flat index 4 in a 2 by 3 grid is row-major: row 4/3 = 1, column 4%3 = 1.
        Module1.SetElementByFlatIndex(grid, 7, 4);
        Assert.Equal(7, grid[1, 1]);
        string name = "System.Int32[,][]";
        NativeLayouts.DimensionVector vector = new NativeLayouts.DimensionVector();
        // The bracket groups are read left to right into the vector as their ranks, [,] as 2 and
        // [] as 1, and then stripped from the name.
        Module1.SplitGenericTypeName(ref name, &vector);
        Assert.Equal("System.Int32", name);
        Assert.Equal(new[] { 2, 1 }, new[] { vector.items[0], vector.items[1] });
        Assert.Equal(2, vector.count);
    }

    [Fact]
    public void ArrayElementTypeStopsAtARectangularLevel()
    {
        ulong dims = 5;
        bool rectangular;
        // Peeling stops at the first multi-dimensional level and returns int[,], and dims is reset
        // from 5 to 0.
        Assert.Equal(typeof(int[,]), Module1.GetArrayElementType(typeof(int[][,]), &dims, &rectangular));
        Assert.True(rectangular);
        Assert.Equal(0ul, dims);
    }

    [Fact]
    public void MemberAndNamespaceDiscovery()
    {
        Assert.Contains("Run", Module1.GetAllMethods(typeof(IDerived)).Select(m => m.Name));
        Assert.Contains("Stop", Module1.GetAllMethods(typeof(IDerived)).Select(m => m.Name));
        Assert.Equal("Size", Module1.GetAllProperties(typeof(IDerived)).Single().Name);
        Assert.Equal("Changed", Module1.GetAllEvents(typeof(IDerived)).Single().Name);
        // Returns the namespaces of Module1's own assembly, keyed by name.
        Dictionary<string, object> namespaces = Module1.GetAssemblyNamespaces(typeof(Module1).Assembly);
        Assert.Contains("dotnetcli", namespaces.Keys);
        Assert.Contains("mcos", namespaces.Keys);
    }

    [Fact]
    public void ComInterfaceQuery()
    {
        Visible visible = new Visible();
        // Passing null as the first argument still gives an answer for a managed object.
        Assert.True(Module1.SupportsInterface(null, visible, typeof(IVisible)));
        Assert.False(Module1.SupportsInterface(null, visible, typeof(IAbsent)));
    }
}
