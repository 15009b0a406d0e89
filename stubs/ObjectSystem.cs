// Stand-in for the host's object system (mcos): the values, interfaces, names and class descriptions
// that the host hands the module, with the calls the module makes on them.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace mcos
{
    internal enum MemberAccess { Public, Private }

    internal enum COSConnectivity { None }

    // The kinds of member that a class description records.
    internal enum MemberKind { Superclass, Constructor, Method, Property, Field, Event, Enumeration }

    internal struct COSClient { }

    internal unsafe struct COSValue
    {
        internal void* pointer;
    }

    internal unsafe struct COSInterface
    {
        internal int refCount;
        internal dotnetcli.NETTypeObject* typeObject;
    }

    internal unsafe struct COSInterfacePtr
    {
        internal COSInterface* pointer;
    }

    internal unsafe struct COSNameID
    {
        internal sbyte* name;
    }

    internal unsafe struct COSTypeConversion
    {
        internal sbyte* name;
    }

    /// <summary>
    /// A host class description: the host names of the members recorded on it, by kind, behind a
    /// GCHandle held as a long that the first AddMember makes.
    /// </summary>
    internal struct COSClass
    {
        internal long members;

        internal static unsafe void AddMember(COSClass* cls, MemberKind kind, string name)
        {
            if (cls->members == 0)
                cls->members = GCHandle.ToIntPtr(GCHandle.Alloc(new List<KeyValuePair<MemberKind, string>>())).ToInt64();
            ((List<KeyValuePair<MemberKind, string>>)GCHandle.FromIntPtr(new System.IntPtr(cls->members)).Target).Add(new KeyValuePair<MemberKind, string>(kind, name));
        }

        internal static unsafe List<string> GetMembers(COSClass* cls, MemberKind kind)
        {
            List<string> names = new List<string>();
            if (cls->members != 0)
            {
                foreach (KeyValuePair<MemberKind, string> member in (List<KeyValuePair<MemberKind, string>>)GCHandle.FromIntPtr(new System.IntPtr(cls->members)).Target)
                {
                    if (member.Key == kind)
                        names.Add(member.Value);
                }
            }
            return names;
        }
    }
}

internal partial class Module1
{
    internal static unsafe void InitCosValue(mcos.COSValue* cv, void* pointer)
    {
        cv->pointer = pointer;
    }

    internal static unsafe void ClearCosValue(mcos.COSValue* cv)
    {
        cv->pointer = null;
    }

    /// <summary>
    /// Releases the interface that the pointer holds: one reference less, and the pointer cleared.
    /// </summary>
    internal static unsafe void ReleaseInterfacePtr(mcos.COSInterfacePtr* ptr)
    {
        if (ptr->pointer != null)
        {
            ptr->pointer->refCount--;
            ptr->pointer = null;
        }
    }

    internal static unsafe void DestroyNameId(mcos.COSNameID* nameId)
    {
        FreeBlock((void**)&nameId->name);
    }

    internal static unsafe void DestroyTypeConversion(mcos.COSTypeConversion* conversion)
    {
        FreeBlock((void**)&conversion->name);
    }
}
