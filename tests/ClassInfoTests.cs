/*
 * Checks how Module1.PopulateClassInfo describes .NET types to the host, and how host values and
 * interface pointers are made and released. Describe fills an empty COSClass for a type and sorts
 * the recorded member names by kind, so each test compares one list per kind. The expected names
 * join namespaces with '*' (System*Object) and nested types with '+' (ClassInfoTests+Sample).
 */
using System;
using System.Collections.Generic;
using Xunit;

public unsafe class ClassInfoTests
{
    public class Sample
    {
        public int Count;
        public string Name { get; set; }
        public event EventHandler Changed;
        public void Run() { Changed?.Invoke(this, EventArgs.Empty); }
    }

    [Flags]
    public enum Access : byte { Read = 1, Write = 2 }

    public enum Plain { One }

    static Dictionary<mcos.MemberKind, List<string>> Describe(Type t)
    {
        mcos.COSClass cls = new mcos.COSClass();
        Module1.PopulateClassInfo(null, &cls, t);
        Dictionary<mcos.MemberKind, List<string>> members = new Dictionary<mcos.MemberKind, List<string>>();
        // Every kind gets a list, empty where nothing was recorded, so a test can index any kind
        // without a missing-key error.
        foreach (mcos.MemberKind kind in Enum.GetValues(typeof(mcos.MemberKind)))
            members[kind] = mcos.COSClass.GetMembers(&cls, kind);
        return members;
    }

    [Fact]
    public void ClassDescription()
    {
        Dictionary<mcos.MemberKind, List<string>> members = Describe(typeof(Sample));
        Assert.Equal(new[] { "System*Object" }, members[mcos.MemberKind.Superclass]);
        Assert.Equal(new[] { "ClassInfoTests+Sample" }, members[mcos.MemberKind.Constructor]);
        Assert.Contains("Run", members[mcos.MemberKind.Method]);
        // The Name property is recorded under Property only, so its getter must not appear among
        // the methods.
        Assert.DoesNotContain("get_Name", members[mcos.MemberKind.Method]);
        Assert.Equal(new[] { "Name" }, members[mcos.MemberKind.Property]);
        Assert.Equal(new[] { "Count" }, members[mcos.MemberKind.Field]);
        Assert.Equal(new[] { "Changed" }, members[mcos.MemberKind.Event]);
        Assert.Empty(members[mcos.MemberKind.Enumeration]);
        // For a closed generic type, interfaces and constructors are named with the type argument
        // written out; List<int> gives List<System*Int32>.
        Dictionary<mcos.MemberKind, List<string>> generic = Describe(typeof(List<int>));
        Assert.Contains("IList<System*Int32>", generic[mcos.MemberKind.Superclass]);
        Assert.All(generic[mcos.MemberKind.Constructor], name => Assert.Equal("List<System*Int32>", name));
    }

    [Fact]
    public void EnumsAndArraysGetTheirMethods()
    {
        string[] relational = { "eq", "ne", "lt", "le", "gt", "ge" };
        List<string> flags = Describe(typeof(Access))[mcos.MemberKind.Method];
        // Assert.Subset takes the superset first, so this checks that all six relational names are
        // among the methods of the flags enum.
        Assert.Subset(new HashSet<string>(flags), new HashSet<string>(relational));
        // Because Access is marked [Flags], it also gets the bitwise methods and the conversions
        // to double and uint8.
        Assert.Subset(new HashSet<string>(flags), new HashSet<string> { "bitand", "bitor", "bitxor", "bitnot", "double", "uint8" });
        Assert.Equal(new[] { "Read", "Write" }, Describe(typeof(Access))[mcos.MemberKind.Enumeration]);
        Dictionary<mcos.MemberKind, List<string>> plain = Describe(typeof(Plain));
        // An enum without [Flags] gets the relational methods but none of the bitwise ones.
        Assert.DoesNotContain("bitand", plain[mcos.MemberKind.Method]);
        Assert.Subset(new HashSet<string>(plain[mcos.MemberKind.Method]), new HashSet<string>(relational));
        Assert.Equal(new[] { "One" }, plain[mcos.MemberKind.Enumeration]);
        // A double array gets a double method, but a string array does not.
        Assert.Contains("double", Describe(typeof(double[]))[mcos.MemberKind.Method]);
        Assert.DoesNotContain("double", Describe(typeof(string[]))[mcos.MemberKind.Method]);
    }

    [Fact]
    public void HostValues()
    {
        mcos.COSValue text = new mcos.COSValue { pointer = dotnetcli.NETMxArrayUtilities.convertNetObjectToMxArray("abc") };
        mcos.COSValue result = new mcos.COSValue();
        // The string arrives as a host char array, and the result points at a type object that
        // wraps the .NET string.
        Module1.ConvertStringToCosValue(null, &result, text);
        Assert.Equal("abc", Module1.GetTypeObjectTarget((dotnetcli.NETTypeObject*)result.pointer));
        Module1.ClearPropertyValue(null, &result);
        Assert.True(result.pointer == null);
    }

    [Fact]
    public void ValueObjectHandleAndInterfaceRelease()
    {
        object obj = new object();
        dotnetcli.NETTypeObject typeObject = new dotnetcli.NETTypeObject();
        Module1.AllocateTypeObjectHandle(&typeObject, obj);
        // refCount starts at 2 so that the release below can be seen to take exactly one
        // reference.
        mcos.COSInterface cosi = new mcos.COSInterface { refCount = 2, typeObject = &typeObject };
        mcos.COSValue value = new mcos.COSValue();
        // The new value points at a type object for the same .NET object as the interface's type
        // object.
        Module1.CreateValueObjectHandle(null, &value, &cosi);
        Assert.Same(obj, Module1.GetTypeObjectTarget((dotnetcli.NETTypeObject*)value.pointer));
        CosPointer pointer = new CosPointer { Base = new mcos.COSInterfacePtr { pointer = &cosi } };
        Module1.ReleaseCosPointer(&pointer);
        Assert.Equal(1, cosi.refCount);
        // Releasing the pointer also clears it, so it cannot be released twice.
        Assert.True(pointer.Base.pointer == null);
    }
}
