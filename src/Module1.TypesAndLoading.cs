/*
 * Bridges .NET reflection data and native records for a MATLAB-facing layer: it converts CLR type
 * names to MATLAB form, classifies types (struct, delegate, jagged array, nullable, COM wrapper,
 * adaptor namespace) and walks array ranks. The adapter-table and type helpers treat an 8-byte
 * native record as a stored GCHandle value, and FindObjectAdapter, GetOrCreateObjectAdapter and
 * RemoveObjectAdapter all reach one table through adapterTableSlot. Many small functions forward a
 * typed message or exception record to shared routines such as DestroyBaseMsgId, AssignBaseMsgId
 * and CopyExceptionRecord. The static constructor runs before any of this: it creates the adapter
 * table and user-event map, registers their teardown, runs the load steps and then sets
 * mainModuleReady. Unloading is coordinated through unloadPending, unloadCount and
 * registrationCount, which OnUnloadEvent and HandleUnloadFailure update with Interlocked calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using dotnetcli;
using MATLAB.NET;
using mcos;
using boost;
using boost.exception_detail;
using fl.except;
using NativeLayouts;

internal partial class Module1
{
    /// <summary>
    /// Fixed answers for the private-constructor interface record: each ignores its argument, and
    /// the U1 marshalling hands the bool to native callers as one byte.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AlwaysTrueForPrivateCtor(NETInterfaceImplPrivateCtor* a)
    {
        return true;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AlwaysFalseForPrivateCtor(NETInterfaceImplPrivateCtor* a)
    {
        return false;
    }
    /// <summary>
    /// Treats the record as a NETConstructor so that it is released through the same
    /// DestroyConstructor path.
    /// </summary>
    internal unsafe static void ProcessConstructor(NETInterfaceImplPrivateCtor* a)
    {
        DestroyConstructor((NETConstructor*)a);
    }
    /// <summary>
    /// Frees the handle of the ConstructorInfo that the constructor record holds first.
    /// </summary>
    internal unsafe static void DestroyConstructor(NETConstructor* a)
    {
        FreeConstructorHandle((OpaqueRecord8B*)a);
    }
    /// <summary>
    /// Reads the object that src's handle targets and passes it to AllocateTypeObjectHandle for
    /// dst, so dst is set from that same object.
    /// </summary>
    internal unsafe static void CopyObjectToTarget(NETTypeObject* src, NETTypeObject* dst)
    {
        AllocateTypeObjectHandle(dst, GetObjectHandleTarget((OpaqueRecord8A*)src));
    }
    /// <summary>
    /// Fixed answers for the class-info interface record; each ignores its argument.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ClassInfoAlwaysTrue(NETInterfaceImplClassInfo* a)
    {
        return true;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ClassInfoAlwaysFalse(NETInterfaceImplClassInfo* a)
    {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ClassInfoNeverSupported(NETInterfaceImplClassInfo* a)
    {
        return false;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ClassInfoAlwaysSupported(NETInterfaceImplClassInfo* a)
    {
        return true;
    }
    /// <summary>
    /// Each Throw helper passes its message record to DestroyBaseMsgId as its base message type. Only
    /// the record type differs between them.
    /// </summary>
    internal unsafe static void ThrowNetExceptionMessage(NETExceptionMessage* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    /// <summary>
    /// A null record gives null; otherwise the object behind the record's handle is returned.
    /// ReleaseObjectData uses this object as the adapter key.
    /// </summary>
    internal unsafe static object GetObjectFromTypeObject(NETTypeObject* netObj)
    {
        object local_nettarget__;
        local_nettarget__ = null;
        if (netObj != null)
        {
            local_nettarget__ = GetObjectHandleTarget((OpaqueRecord8A*)netObj);
        }
        return local_nettarget__;
    }
    /// <summary>
    /// Turns a CLR type name into MATLAB form. For
    /// "System.Collections.Generic.List`1[System.Int32]" the dot scan stops at the first dot past
    /// the backtick, so everything through "Generic." is removed, leaving "List`1[System.Int32]".
    /// The arity pass then removes "`1", and the final replacements give
    /// "List&lt;System*Int32&gt;". A null name is returned as null.
    /// </summary>
    internal static string ToMatlabTypeName(string netName)
    {
        string local_ReturnName;
        local_ReturnName = netName;
        if (netName != null)
        {
            int local_MangleLoc;
            int local_ClosingGenericMangleLoc;
            int local_NestedClassNameStartLoc;
            local_MangleLoc = -1;
            local_ClosingGenericMangleLoc = netName.IndexOf('`');
            local_NestedClassNameStartLoc = netName.IndexOf('.', 1);
            // local_MangleLoc ends as the last dot before the first backtick, or -1. With no
            // backtick the bound is -1, so the loop never runs and the namespace stays:
            // "System.String" becomes "System*String". The search starts at index 1, so a dot in
            // the first position is not treated as a separator.
            if (local_NestedClassNameStartLoc != -1)
            {
                while (local_NestedClassNameStartLoc < local_ClosingGenericMangleLoc && local_NestedClassNameStartLoc != -1)
                {
                    local_MangleLoc = local_NestedClassNameStartLoc;
                    local_NestedClassNameStartLoc = netName.IndexOf('.', (local_NestedClassNameStartLoc + 1));
                    if (local_NestedClassNameStartLoc == -1)
                    {
                        break;
                    }
                }
                if (local_MangleLoc != -1)
                {
                    // Remove(0, MangleLoc + 1) drops the namespace and its final dot in one call.
                    local_ReturnName = netName.Remove(0, (local_MangleLoc + 1));
                }
            }
            // The backtick is looked up again in the shortened name, because indexes taken before
            // the Remove no longer apply.
            local_MangleLoc = local_ReturnName.IndexOf('`');
            if (local_MangleLoc != -1)
            {
                do
                {
                    // Each pass removes one arity marker. With a '+' before the '[' of the
                    // arguments the whole "`N+" goes and a dot takes its place, so "Outer`1+Inner"
                    // becomes "Outer.Inner" and later "Outer*Inner". Otherwise only "`N" up to the
                    // '[', or to the end of a name without one, is removed. The loop repeats until
                    // no backtick is left.
                    int local_ArgumentsLoc = local_ReturnName.IndexOf('[', local_MangleLoc);
                    if (local_ArgumentsLoc == -1)
                    {
                        local_ArgumentsLoc = local_ReturnName.Length;
                    }
                    // The '+' search is bounded by the count ArgumentsLoc - MangleLoc, so a '+'
                    // inside the generic arguments is not taken for a nesting separator.
                    local_ClosingGenericMangleLoc = local_ReturnName.IndexOf('+', local_MangleLoc, (local_ArgumentsLoc - local_MangleLoc));
                    if (local_ClosingGenericMangleLoc == -1)
                    {
                        local_ReturnName = local_ReturnName.Remove(local_MangleLoc, (local_ArgumentsLoc - local_MangleLoc));
                    }
                    else
                    {
                        local_ReturnName = local_ReturnName.Remove(local_MangleLoc, ((local_ClosingGenericMangleLoc - local_MangleLoc) + 1));
                        local_ReturnName = local_ReturnName.Insert(local_MangleLoc, ".");
                    }
                    local_MangleLoc = local_ReturnName.IndexOf('`');
                } while (local_MangleLoc != -1);
            }
            // Replace [ with < and ] with >
            local_ReturnName = local_ReturnName.Replace('[', '<');
            local_ReturnName = local_ReturnName.Replace(']', '>');
            // Replace . with * for nested class to conform to MATLAB convention
            local_ReturnName = local_ReturnName.Replace('.', '*');
        }
        return local_ReturnName;
    }
    /// <summary>
    /// Gives true for a struct that is neither an enum nor listed as primitive in
    /// NETConversionMaps; reference types and enums give false without consulting the map.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNonPrimitiveValueType(Type t)
    {
        bool retVal;
        retVal = false;
        if (t.IsValueType && !t.IsEnum)
        {
            bool isPrimitive = dotnetcli.NETConversionMaps.Instance.IsPrimitiveType(t);
            if (!isPrimitive)
            {
                retVal = true;
            }
        }
        return retVal;
    }
    internal unsafe static void ThrowTypeLoadError(TYPELOAD_ERR* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDelegateType(Type t)
    {
        // IsSubclassOf excludes the type it is asked about, so typeof(Delegate) gives false, while
        // MulticastDelegate and the delegate types derived from it give true.
        return t.IsSubclassOf(typeof(MulticastDelegate)) || t.IsSubclassOf(typeof(Delegate));
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMatlabClassAdaptor(Type t)
    {
        // A type in the global namespace has a null Namespace and gives false. Any namespace whose
        // name begins with the prefix gives true, including nested ones such as
        // "MATLABClassAdaptors.X".
        return t.Namespace != null && t.Namespace.StartsWith("MATLABClassAdaptors");
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsComObject(object obj)
    {
        // Compares the runtime type's full name with the CLR's generic COM wrapper type. A null
        // object gives false, and so does an object whose runtime type has any other full name.
        bool retVal;
        retVal = false;
        if (obj != null)
        {
            Type objType;
            objType = obj.GetType();
            if (!("System.__ComObject" == objType.FullName))
            {
                retVal = false;
            }
            else
            {
                retVal = true;
            }
        }
        return retVal;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsJaggedArray(Type t)
    {
        // Jagged here means an array whose element type is itself an array: int[][] and int[,][]
        // give true, while int[], int[,] and null give false.
        bool retVal;
        retVal = false;
        if (t != null && t.IsArray && t.HasElementType)
        {
            if (!t.GetElementType().IsArray)
            {
                retVal = false;
            }
            else
            {
                retVal = true;
            }
        }
        return retVal;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsJaggedArray(mxArray_tag* obj)
    {
        // Resolves the .NET type behind the mxArray and applies the Type overload, so a null
        // result from the lookup gives false.
        return IsJaggedArray(dotnetcli.NETMxArrayUtilities.getNetTypeFromMxArray(obj));
    }
    internal unsafe static void ThrowNoNamespace(NONAMESPACE* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowNamespaceError(NAMESPACE_ERR* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ReleaseCosPointer(CosPointer* a)
    {
        ReleaseInterfacePtr((COSInterfacePtr*)a);
    }
    /// <summary>
    /// Peels rank-1 array layers, adding one to *numDims per layer on top of whatever the caller
    /// stored there, so the caller must set it first. For int[][] with *numDims = 0 the result is
    /// int and *numDims is 2. Meeting a multidimensional layer sets *isMultDimJagged, zeroes
    /// *numDims and returns the type at that layer, so int[][,] gives int[,]. A non-array type
    /// comes back unchanged.
    /// </summary>
    internal unsafe static Type GetArrayElementType(Type t, ulong* numDims, bool* isMultDimJagged)
    {
        *isMultDimJagged = false;
        if (t.IsArray)
        {
            do
            {
                if (t.GetArrayRank() != 1)
                {
                    *isMultDimJagged = true;
                    *numDims = 0;
                    break;
                }
                *numDims += 1;
                t = t.GetElementType();
            } while (t.IsArray);
        }
        return t;
    }
    internal static int CountArrayDimensions(object arrObj)
    {
        // Sums the ranks of every nested array layer: int[,][] gives 2 + 1 = 3, and a non-array
        // object gives 0. arrObj must not be null, because GetType is called on it.
        Type t;
        int arrRank;
        arrRank = 0;
        t = arrObj.GetType();
        if (t.IsArray)
        {
            do
            {
                arrRank = arrRank + t.GetArrayRank();
                t = t.GetElementType();
            } while (t.IsArray);
        }
        return arrRank;
    }
    /// <summary>
    /// Empty callbacks: this one, ClearAwbState, ClearCv and ClearCvWithBuffer ignore their
    /// arguments and do nothing.
    /// </summary>
    internal unsafe static void NoOpClassInfoCallback(NETInterfaceClassInfo* a, COSInterface* cosi, void* data)
    {
    }
    /// <summary>
    /// Fixed answers for the custom-metaclass record: support is reported, GetCustomMetaClassData
    /// returns null and SetCustomMetaClassData stores nothing.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CustomMetaClassSupported(NETInterfaceCustomMetaClass* a)
    {
        return true;
    }
    internal unsafe static void ThrowUnsupportedDotNetInterfaceImpl(UnsupportedDotNetInterfaceImpl* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowUnsupportedNonHandleInterfaceImplClass(UnsupportedNonHandleInterfaceImplClass* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowUnsupportedCOMInterfaceImpl(UnsupportedCOMInterfaceImpl* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowUnsupportedInterfaceIndexers(UnsupportedInterfaceIndexers* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowUnsupportedInterfaceProperties(UnsupportedInterfaceProperties* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowUnsupportedInterfaceEvents(UnsupportedInterfaceEvents* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowUnsupportedGenericInterfaceImpl(UnsupportedGenericInterfaceImpl* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowUnsupportedGenericInterfaceMethods(UnsupportedGenericInterfaceMethods* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void* GetCustomMetaClassData(NETInterfaceCustomMetaClass* a, COSInterface* cosi)
    {
        return null;
    }
    internal unsafe static void SetCustomMetaClassData(NETInterfaceCustomMetaClass* a, COSInterface* cosi, void* data)
    {
    }
    /// <summary>
    /// Assignment helpers: each one copies the message ID of A_0 into a through AssignBaseMsgId and
    /// returns a, so a call can be chained like an assignment expression. The same pattern repeats
    /// for each record type below that is cast to BaseMsgID.
    /// </summary>
    [SpecialName]
    internal unsafe static UnsupportedDotNetInterfaceImpl* AssignUnsupportedDotNetInterfaceImpl(UnsupportedDotNetInterfaceImpl* a, UnsupportedDotNetInterfaceImpl* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static UnsupportedNonHandleInterfaceImplClass* AssignUnsupportedNonHandleInterfaceImplClass(UnsupportedNonHandleInterfaceImplClass* a, UnsupportedNonHandleInterfaceImplClass* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static UnsupportedCOMInterfaceImpl* AssignUnsupportedCOMInterfaceImpl(UnsupportedCOMInterfaceImpl* a, UnsupportedCOMInterfaceImpl* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static UnsupportedInterfaceIndexers* AssignUnsupportedInterfaceIndexers(UnsupportedInterfaceIndexers* a, UnsupportedInterfaceIndexers* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static UnsupportedInterfaceProperties* AssignUnsupportedInterfaceProperties(UnsupportedInterfaceProperties* a, UnsupportedInterfaceProperties* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static UnsupportedInterfaceEvents* AssignUnsupportedInterfaceEvents(UnsupportedInterfaceEvents* a, UnsupportedInterfaceEvents* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static UnsupportedGenericInterfaceImpl* AssignUnsupportedGenericInterfaceImpl(UnsupportedGenericInterfaceImpl* a, UnsupportedGenericInterfaceImpl* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static UnsupportedGenericInterfaceMethods* AssignUnsupportedGenericInterfaceMethods(UnsupportedGenericInterfaceMethods* a, UnsupportedGenericInterfaceMethods* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static CLRException* AssignClrException(CLRException* a, CLRException* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    internal unsafe static void ThrowInvokeGenericMethodError(component_MATLAB.component_NET.catalog_CLRException.key_InvokeGenericMethod* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowNoGenericMethod(NoGenericMethod* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowNoMatchingGenericMethod(NoMatchingGenericMethod* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowNonStaticGenericMethodError(component_MATLAB.component_NET.catalog_InvokeGenericMethod.key_NonStatic* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowStaticGenericMethodError(component_MATLAB.component_NET.catalog_InvokeGenericMethod.key_Static* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowInvalidObject(INVALIDOBJECT* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowStaticGenericInvocation(invokeStaticGenericMethod* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowInvalidClassName(InvalidClassName* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    /// <summary>
    /// Treats the signature map as the shared map storage layout and releases it through
    /// DestroyMap.
    /// </summary>
    internal unsafe static void ReleaseMethodSignatureMap(MethodSignatureMap* a)
    {
        DestroyMap((NativeLayouts.MapStorage*)a);
    }
    /// <summary>
    /// A by-ref type such as Nullable&lt;int&gt;&amp; is unwrapped first. The check goes by name: a
    /// generic type whose Name begins with "Nullable" gives true, which covers Nullable&lt;T&gt;
    /// because its Name is "Nullable`1". Non-generic types give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNullableType(Type type)
    {
        bool retVal = false;

        if (type.IsByRef)
            type = type.GetElementType();

        if (type.IsGenericType)
            retVal = type.Name.StartsWith(typeof(Nullable).Name);

        return retVal;
    }
    internal unsafe static void ThrowNullableTypeConversionError(component_MATLAB.component_NET.catalog_NetConversion.key_NullableTypeConversion* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowNullableConversionError(component_MATLAB.component_NET.catalog_NetConversion.key_NullableConversion* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    /// <summary>
    /// Reads the 64-bit value in the record as a GCHandle and casts its target to Type. The record
    /// must hold a live handle, and a target that is not a Type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal unsafe static Type GetTypeFromHandle(OpaqueRecord8H* a)
    {
        IntPtr handlePtr;
        GCHandle handle;
        handlePtr = new IntPtr(*((long*)a));
        handle = (GCHandle)handlePtr;
        return (Type)handle.Target;
    }
    [SpecialName]
    internal unsafe static component_MATLAB.component_NET.catalog_NetConversion.key_NullableTypeConversion* AssignNullableTypeConversion(component_MATLAB.component_NET.catalog_NetConversion.key_NullableTypeConversion* a, component_MATLAB.component_NET.catalog_NetConversion.key_NullableTypeConversion* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    [SpecialName]
    internal unsafe static component_MATLAB.component_NET.catalog_NetConversion.key_NullableConversion* AssignNullableConversion(component_MATLAB.component_NET.catalog_NetConversion.key_NullableConversion* a, component_MATLAB.component_NET.catalog_NetConversion.key_NullableConversion* A_0)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)a, (resource_core.BaseMsgID*)A_0);
        return a;
    }
    /// <summary>
    /// Builds a fresh WeakReference as the lookup key, so a match depends on the comparer of the
    /// table returned by GetModuleAdapterTable(). A null object yields null without touching the
    /// table.
    /// </summary>
    internal static NETObjectAdapter FindObjectAdapter(object obj)
    {
        WeakReference weakRef;
        NETObjectAdapter adapter = null;
        if (obj != null)
        {
            Dictionary<WeakReference, NETObjectAdapter> map = GetModuleAdapterTable();
            weakRef = new WeakReference(obj);
            map.TryGetValue(weakRef, out adapter);
        }
        return adapter;
    }
    /// <summary>
    /// Looks the object up first and creates an adapter only on a miss, so Add finds no existing
    /// key for that object under the table's comparer. A new adapter is built with cosi; on a hit
    /// cosi is ignored and the stored adapter is returned.
    /// </summary>
    internal unsafe static NETObjectAdapter GetOrCreateObjectAdapter(object obj, COSInterface* cosi)
    {
        NETObjectAdapter adapter = FindObjectAdapter(obj);
        if (adapter == null)
        {
            adapter = new NETObjectAdapter(cosi);
            GetModuleAdapterTable().Add(new WeakReference(obj), adapter);
        }
        return adapter;
    }
    /// <summary>
    /// A null record does nothing. Otherwise the object behind the record's handle is the key whose
    /// adapter is removed.
    /// </summary>
    internal unsafe static void ReleaseObjectData(NETTypeObject* objData)
    {
        if (objData != null)
        {
            RemoveObjectAdapter(GetObjectFromTypeObject(objData));
        }
    }
    /// <summary>
    /// Allocates a GCHandle for the table and writes its 64-bit value into the 8-byte record. The
    /// handle keeps the table reachable until FreeAdapterTable is called. GetAdapterTable and
    /// SetAdapterTable read this same value, so they must only run between these two calls.
    /// </summary>
    internal unsafe static OpaqueRecord8L* StoreAdapterTable(OpaqueRecord8L* a, Dictionary<WeakReference, NETObjectAdapter> t)
    {
        GCHandle handle;
        IntPtr handlePtr;
        handle = GCHandle.Alloc(t);
        handlePtr = (IntPtr)handle;
        *((long*)a) = handlePtr.ToInt64();
        return a;
    }
    /// <summary>
    /// Frees the handle and writes 0 back, so the record no longer names a handle. The record must
    /// not be read through GetAdapterTable or SetAdapterTable after this.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal unsafe static void FreeAdapterTable(OpaqueRecord8L* a)
    {
        IntPtr handlePtr;
        GCHandle handle;
        handlePtr = new IntPtr(*((long*)a));
        handle = (GCHandle)handlePtr;
        handle.Free();
        *((long*)a) = 0;
    }
    /// <summary>
    /// Retargets the existing handle to t instead of allocating a new one, so the value in the
    /// record stays the same and the old table is no longer held through it.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal unsafe static OpaqueRecord8L* SetAdapterTable(OpaqueRecord8L* a, Dictionary<WeakReference, NETObjectAdapter> t)
    {
        IntPtr handlePtr;
        GCHandle handle;
        handlePtr = new IntPtr(*((long*)a));
        handle = (GCHandle)handlePtr;
        handle.Target = t;
        return a;
    }
    /// <summary>
    /// The cast requires the handle's target to be the table that StoreAdapterTable or
    /// SetAdapterTable put there.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal unsafe static Dictionary<WeakReference, NETObjectAdapter> GetAdapterTable(OpaqueRecord8L* a)
    {
        IntPtr handlePtr;
        GCHandle handle;
        handlePtr = new IntPtr(*((long*)a));
        handle = (GCHandle)handlePtr;
        return (Dictionary<WeakReference, NETObjectAdapter>)handle.Target;
    }
    /// <summary>
    /// The module's adapter table, from the slot that the load step made.
    /// </summary>
    internal unsafe static Dictionary<WeakReference, NETObjectAdapter> GetModuleAdapterTable()
    {
        return GetAdapterTable(adapterTableSlot);
    }
    /// <summary>
    /// Removes the object's adapter, if it has one.
    /// </summary>
    internal static void RemoveObjectAdapter(object obj)
    {
        GetModuleAdapterTable().Remove(new WeakReference(obj));
    }
    /// <summary>
    /// mainModuleReady becomes true only at the end of the load step, after both start-up steps
    /// have succeeded.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsMainModuleReady()
    {
        return mainModuleReady;
    }
    /// <summary>
    /// Both functions copy the exception pointer through CopyExceptionPtr, viewing the destination
    /// as xl, and return a for chaining.
    /// </summary>
    internal unsafe static exception_ptr* SetExceptionFromXl(exception_ptr* a, xl* ptr)
    {
        CopyExceptionPtr((xl*)a, ptr);
        return a;
    }
    [SpecialName]
    internal unsafe static exception_ptr* AssignExceptionPtr(exception_ptr* a, exception_ptr* A_0)
    {
        CopyExceptionPtr((xl*)a, (xl*)A_0);
        return a;
    }
    /// <summary>
    /// Collects the distinct namespaces of the assembly's types and uses the dictionary as a set:
    /// every key maps to the one placeholder object, so repeated namespaces collapse into a single
    /// key. Types in the global namespace are skipped. An assembly with no types gives an empty
    /// dictionary, and an exception from GetTypes propagates to the caller.
    /// </summary>
    internal static Dictionary<string, object> GetAssemblyNamespaces(Assembly a)
    {
        Dictionary<string, object> retVal;
        int index;
        Type[] types;
        Type t;
        object obj;
        retVal = new Dictionary<string, object>();
        obj = new object();
        types = a.GetTypes();
        index = 0;
        // The guard keeps the bottom-tested loop from reading types[0] of an empty array.
        if (0 < types.Length)
        {
            for (; ; )
            {
                t = types[index];
                if (null != t.Namespace)
                {
                    retVal[t.Namespace] = obj;
                }
                index = index + 1;
                if (index >= types.Length)
                {
                    break;
                }
            }
        }
        return retVal;
    }
    internal unsafe static void ThrowTypeError(component_MATLAB.component_NET.catalog_CLRException.key_TypeError* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowAssemblyLoadError(component_MATLAB.component_NET.catalog_AddAssembly.key_LoadError* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowAddAssemblyError(component_MATLAB.component_NET.catalog_CLRException.key_AddAssembly* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ThrowAssemblyNameConflict(component_MATLAB.component_NET.catalog_AddAssembly.key_nameConflict* a)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)a);
    }
    internal unsafe static void ClearAwbState(awb* a)
    {
    }
    /// <summary>
    /// These helpers forward to the C classification routines and treat any nonzero result as true.
    /// The two whitespace helpers give identical results, and so do the two punctuation helpers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsWhiteSpaceChar(sbyte c)
    {
        return isspace(c) != 0;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsPunctuationChar(sbyte c)
    {
        return ispunct(c) != 0;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsWhiteSpaceCharacter(sbyte c)
    {
        return isspace(c) != 0;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsPunctuationCharacter(sbyte c)
    {
        return ispunct(c) != 0;
    }
    internal unsafe static void ClearCv(cv* A_0)
    {
    }
    internal unsafe static void ClearCvWithBuffer(cv* A_0, sbyte* A_1)
    {
    }
    /// <summary>
    /// Mind the argument order: the target comes last here but first in AssignCharRange.
    /// </summary>
    internal unsafe static void RestoreCvRange(mb b, mb e, cv* t)
    {
        AssignCharRange(t, b, e);
    }
    /// <summary>
    /// Each overload forwards to the AddErrorInfo overload that matches v's pointer type and
    /// returns that overload's result.
    /// </summary>
    internal unsafe static ExceptionInfo* AttachExceptionInfo(ExceptionInfo* x, wx* v)
    {
        return AddErrorInfo(x, v);
    }
    internal unsafe static ExceptionInfo* AttachExceptionInfo(ExceptionInfo* x, wy* v)
    {
        return AddErrorInfo(x, v);
    }
    internal unsafe static ExceptionInfo* AttachExceptionInfo(ExceptionInfo* x, wz* v)
    {
        return AddErrorInfo(x, v);
    }
    internal unsafe static CloneInfo* AttachCloneInfo(CloneInfo* x, wx* v)
    {
        return AddErrorInfo(x, v);
    }
    internal unsafe static CloneInfo* AttachCloneInfo(CloneInfo* x, wy* v)
    {
        return AddErrorInfo(x, v);
    }
    internal unsafe static CloneInfo* AttachCloneInfo(CloneInfo* x, wz* v)
    {
        return AddErrorInfo(x, v);
    }
    /// <summary>
    /// Gets the message text by viewing the record as the IException layout. Each GetWhatMessage
    /// overload below works the same way.
    /// </summary>
    internal unsafe static sbyte* GetWhatMessage(bof* a)
    {
        return GetMessageText((IException*)a);
    }
    /// <summary>
    /// Allocates a 192-byte block and copies a into it. gotMem_return_ becomes true only after
    /// CopyExceptionRecord returns, so if the copy throws, the finally deletes the block before the
    /// exception leaves. On success the caller owns the copy, and a null allocation yields null.
    /// </summary>
    internal unsafe static clone_base* CloneException(bof* a)
    {
        bof* local_p;
        bool gotMem_return_;
        bof* local_return_;
        local_p = (bof*)@new(192ul);
        gotMem_return_ = false;
        try
        {
            if (null != local_p)
            {
                local_return_ = CopyExceptionRecord(local_p, a);
            }
            else
            {
                local_return_ = null;
            }
            gotMem_return_ = true;
        }
        finally
        {
            if (!gotMem_return_)
            {
                delete(local_p);
            }
        }
        return (clone_base*)local_return_;
    }
    internal unsafe static sbyte* GetWhatMessage(ExceptRecordSixtyOne* a)
    {
        return GetMessageText((IException*)a);
    }
    /// <summary>
    /// Same allocate, copy and release-on-failure pattern as CloneException(bof*), here for
    /// ExceptRecordSixtyOne.
    /// </summary>
    internal unsafe static clone_base* CloneException(ExceptRecordSixtyOne* a)
    {
        ExceptRecordSixtyOne* local_p;
        bool gotMem_return_;
        ExceptRecordSixtyOne* local_return_;
        local_p = (ExceptRecordSixtyOne*)@new(192ul);
        gotMem_return_ = false;
        try
        {
            if (null != local_p)
            {
                local_return_ = CopyExceptionRecord(local_p, a);
            }
            else
            {
                local_return_ = null;
            }
            gotMem_return_ = true;
        }
        finally
        {
            if (!gotMem_return_)
            {
                delete(local_p);
            }
        }
        return (clone_base*)local_return_;
    }
    internal unsafe static sbyte* GetWhatMessage(ExceptRecordSixtyThree* a)
    {
        return GetMessageText((IException*)a);
    }
    /// <summary>
    /// Same pattern once more: the 192-byte block is deleted only if the copy throws.
    /// </summary>
    internal unsafe static clone_base* CloneException(ExceptRecordSixtyThree* a)
    {
        ExceptRecordSixtyThree* local_p;
        bool gotMem_return_;
        ExceptRecordSixtyThree* local_return_;
        local_p = (ExceptRecordSixtyThree*)@new(192ul);
        gotMem_return_ = false;
        try
        {
            if (null != local_p)
            {
                local_return_ = CopyExceptionRecord(local_p, a);
            }
            else
            {
                local_return_ = null;
            }
            gotMem_return_ = true;
        }
        finally
        {
            if (!gotMem_return_)
            {
                delete(local_p);
            }
        }
        return (clone_base*)local_return_;
    }
    internal unsafe static sbyte* GetWhatMessage(ExceptRecordFiftyEight* a)
    {
        return GetMessageText((IException*)a);
    }
    /// <summary>
    /// Same clone pattern; a failed allocation returns null without calling CopyExceptionRecord.
    /// </summary>
    internal unsafe static clone_base* CloneException(ExceptRecordFiftyEight* a)
    {
        ExceptRecordFiftyEight* local_p;
        bool gotMem_return_;
        ExceptRecordFiftyEight* local_return_;
        local_p = (ExceptRecordFiftyEight*)@new(192ul);
        gotMem_return_ = false;
        try
        {
            if (null != local_p)
            {
                local_return_ = CopyExceptionRecord(local_p, a);
            }
            else
            {
                local_return_ = null;
            }
            gotMem_return_ = true;
        }
        finally
        {
            if (!gotMem_return_)
            {
                delete(local_p);
            }
        }
        return (clone_base*)local_return_;
    }
    internal unsafe static sbyte* GetWhatMessage(ExceptRecordSixty* a)
    {
        return GetMessageText((IException*)a);
    }
    /// <summary>
    /// Same clone pattern; the caller takes ownership of the returned copy.
    /// </summary>
    internal unsafe static clone_base* CloneException(ExceptRecordSixty* a)
    {
        ExceptRecordSixty* local_p;
        bool gotMem_return_;
        ExceptRecordSixty* local_return_;
        local_p = (ExceptRecordSixty*)@new(192ul);
        gotMem_return_ = false;
        try
        {
            if (null != local_p)
            {
                local_return_ = CopyExceptionRecord(local_p, a);
            }
            else
            {
                local_return_ = null;
            }
            gotMem_return_ = true;
        }
        finally
        {
            if (!gotMem_return_)
            {
                delete(local_p);
            }
        }
        return (clone_base*)local_return_;
    }
    internal unsafe static sbyte* GetWhatMessage(ExceptRecordFiftyNine* a)
    {
        return GetMessageText((IException*)a);
    }
    /// <summary>
    /// Same clone pattern for the last record type in this group.
    /// </summary>
    internal unsafe static clone_base* CloneException(ExceptRecordFiftyNine* a)
    {
        ExceptRecordFiftyNine* local_p;
        bool gotMem_return_;
        ExceptRecordFiftyNine* local_return_;
        local_p = (ExceptRecordFiftyNine*)@new(192ul);
        gotMem_return_ = false;
        try
        {
            if (null != local_p)
            {
                local_return_ = CopyExceptionRecord(local_p, a);
            }
            else
            {
                local_return_ = null;
            }
            gotMem_return_ = true;
        }
        finally
        {
            if (!gotMem_return_)
            {
                delete(local_p);
            }
        }
        return (clone_base*)local_return_;
    }
    /// <summary>
    /// __native_dllmain_reason holds uint.MaxValue while no reason has been recorded, and this
    /// function returns true only in that case.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllReasonUnset()
    {
        int reasonSet;
        reasonSet = (__native_dllmain_reason == uint.MaxValue) ? 0 : 1;
        return reasonSet == 0;
    }
    /// <summary>
    /// The values 1 and 0 are the Windows DLL_PROCESS_ATTACH and DLL_PROCESS_DETACH reason codes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllProcessAttach()
    {
        return __native_dllmain_reason == 1u;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllProcessDetach()
    {
        return __native_dllmain_reason == 0u;
    }
    /// <summary>
    /// Gives true when no reason is recorded or when the reason is neither attach nor detach:
    /// uint.MaxValue gives true, 2 gives true, and 1 or 0 gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllReasonOther()
    {
        int reasonSet;
        int otherReason;
        reasonSet = ((__native_dllmain_reason == uint.MaxValue) ? 0 : 1);
        if (reasonSet == 0)
        {
            return true;
        }
        otherReason = (((__native_dllmain_reason == 1u) || (__native_dllmain_reason == 0u)) ? 0 : 1);
        return otherReason != 0;
    }
    /// <summary>
    /// Each of the three throw helpers throws and never returns normally. The nested form carries
    /// both the exception that failed the load and the one raised while cleaning up after it.
    /// </summary>
    internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
    {
        throw new g.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that" +
                                                            " caused the C++ module to fail to load.\n",
                                                            innerException, nestedException);
    }
    internal static void ThrowModuleLoadError(string errorMessage)
    {
        throw new g.ModuleLoadException(errorMessage);
    }
    internal static void ThrowModuleLoadError(string errorMessage, Exception innerException)
    {
        throw new g.ModuleLoadException(errorMessage, innerException);
    }
    /// <summary>
    /// Adds handler to the uninitializer's list; the load step registers OnUnloadEvent through this
    /// call.
    /// </summary>
    internal static void RegisterUninitializer(EventHandler handler)
    {
        g.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    /// <summary>
    /// Ignores the cookie and returns 0.
    /// </summary>
    [System.Security.SecuritySafeCritical()]
    internal unsafe static int HandleCookieCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }
    /// <summary>
    /// Gives true while a part that is present has not finished starting: either the native part is
    /// present but not initialized, or the per-process part is present, not initialized, and the
    /// native start-up state is still uninitialized.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [System.Security.SecuritySafeCritical()]
    internal static bool IsStartupInProgress()
    {
        return ((HasNative() && !initializedNative) || (HasPerProcess() && !initializedPerProcess && __enative_startup_state.__uninitialized == __native_startup_state));
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeTerminated()
    {
        return nativeTerminated;
    }
    /// <summary>
    /// Each of these resets one flag. Clearing unloadPending disarms OnUnloadEvent until the load
    /// step sets the flag again, and the progress resets each return one stage to Uninitialized.
    /// </summary>
    internal static void ResetPendingUnload()
    {
        unloadPending = 0;
    }
    internal static void ResetUnloadCount()
    {
        unloadCount = 0;
    }
    internal static void ClearUnloadFlag()
    {
        unloadFlag = false;
    }
    internal static void ResetPrimaryProgress()
    {
        primaryProgress = g.Progress.State.Uninitialized;
    }
    internal static void ResetSecondaryProgress()
    {
        secondaryProgress = g.Progress.State.Uninitialized;
    }
    internal static void ResetTertiaryProgress()
    {
        tertiaryProgress = g.Progress.State.Uninitialized;
    }
    internal static void ResetQuaternaryProgress()
    {
        quaternaryProgress = g.Progress.State.Uninitialized;
    }
    [System.Security.SecurityCritical()]
    internal unsafe static void ThrowDefaultAppDomainLoadError(g.LanguageSupport* a)
    {
        // The message is registered before InitializeDefaultDomain runs, so a failure in that step
        // reports the default appdomain message.
        SetMessage((OpaqueRecord8G*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }
    /// <summary>
    /// Registers this step's failure message first, so that a throw from RegisterUninitializer is
    /// reported with this message by the load step's catch.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal unsafe static void RegisterUnloadEvents(g.LanguageSupport* a)
    {
        SetMessage((OpaqueRecord8G*)a, "The C++ module failed to load during registration for the unload events.\n");
        RegisterUninitializer(new EventHandler(OnUnloadEvent));
    }
    /// <summary>
    /// Runs the registered app exit callback; OnUnloadEvent and HandleUnloadFailure call it before
    /// the final uninitialize step.
    /// </summary>
    [SecurityCritical()]
    internal static void CallAppExitCallback()
    {
        _app_exit_callback();
    }
    [SecurityCritical()]
    internal unsafe static int ExitCleanupCallback(void* cookie)
    {
        // Resets the flags after native exit so that a later startup sees an uninitialized state.
        // _cexit and the state reset happen only when nativeStartedByDefaultDomain was set.
        _exit_callback();
        initializedNative = false;
        if (nativeStartedByDefaultDomain)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            nativeStartedByDefaultDomain = false;
        }
        // initializedPerProcess is cleared whether or not the native runtime was shut down above.
        initializedPerProcess = false;
        return 0;
    }
    [System.Security.SecurityCritical()]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod()]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnUnloadEvent(object source, EventArgs arguments)
    {
        // The Interlocked.Exchange on unloadCount lets only the first unload event do the work, even
        // if several arrive, and only while unloadPending is nonzero. ResetUnloadCount rearms it.
        if (unloadPending != 0 && 0 == Interlocked.Exchange(ref unloadCount, 1))
        {
            bool isLastUnload;
            // registrationCount counts live registrations. Only the caller that brings it to zero runs
            // the final UninitializeDefaultDomain step, and the app exit callback runs before it.
            isLastUnload = (Interlocked.Decrement(ref registrationCount) == 0);
            CallAppExitCallback();
            if (isLastUnload)
            {
                UninitializeDefaultDomain();
            }
        }
    }
    /// <summary>
    /// Cleanup for a load step that failed after registrationCount was raised. The decrement
    /// balances the load step's increment, and only the last registration runs
    /// UninitializeDefaultDomain. Unlike OnUnloadEvent, this is not gated by unloadPending or
    /// unloadCount. Any exception thrown here is rethrown through ThrowNestedLoadException together
    /// with innerException, so the original failure is kept.
    /// </summary>
    [System.Security.SecurityCritical()]
    [DebuggerStepThrough()]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal unsafe static void HandleUnloadFailure(g.LanguageSupport* a, Exception innerException)
    {
        try
        {
            bool isLastUnload;
            isLastUnload = (Interlocked.Decrement(ref registrationCount) == 0);
            CallAppExitCallback();
            if (isLastUnload)
            {
                UninitializeDefaultDomain();
            }
        }
        catch (Exception ex)
        {
            ThrowNestedLoadException(innerException, ex);
        }
    }
    /// <summary>
    /// Initializes the message slot inside the language-support record and returns a. The load step
    /// must call this before SetMessage and before it reads the record's first 8 bytes.
    /// </summary>
    [System.Security.SecurityCritical()]
    internal unsafe static g.LanguageSupport* InitializeLanguageSupport(g.LanguageSupport* a)
    {
        InitializeMessage((OpaqueRecord8G*)a);
        return a;
    }
    // The module globals: the slots of the adapter table and of the user-event map.
    internal unsafe static OpaqueRecord8L* adapterTableSlot;
    internal unsafe static OpaqueRecord8K* userEventSlot;
    /// <summary>
    /// The load step, which the host's first call into the module triggers. It makes the module
    /// globals, registers their teardown on the per-appdomain exit list, counts the registration and
    /// runs the start-up steps; then an unload is pending and the module is ready. A failed step is
    /// reported with the message that it registered, after its unload has brought the count back.
    /// </summary>
    [System.Security.SecurityCritical()]
    unsafe static Module1()
    {
        // Each slot is an 8-byte native block holding a GCHandle. The table uses
        // WeakReferenceTargetComparer because FindObjectAdapter and RemoveObjectAdapter look up
        // with a newly made WeakReference each time, and WeakReference's default reference
        // equality would never match a stored key.
        adapterTableSlot = StoreAdapterTable((OpaqueRecord8L*)@new(8ul), new Dictionary<WeakReference, NETObjectAdapter>(new WeakReferenceTargetComparer()));
        // The user-event map is a ConcurrentDictionary keyed by long, stored in its own 8-byte
        // slot through AllocEventDataMapHandle.
        userEventSlot = AllocEventDataMapHandle((OpaqueRecord8K*)@new(8ul), new System.Collections.Concurrent.ConcurrentDictionary<long, NETUserEventData>());
        // The adapter entry frees the handle before deleting the block, because FreeAdapterTable
        // reads and zeroes that block. The field is then set to null, so the freed slot cannot be
        // mistaken for a live one.
        _atexit_m_appdomain(() => { FreeAdapterTable(adapterTableSlot); delete(adapterTableSlot); adapterTableSlot = null; });
        _atexit_m_appdomain(() => { FreeEventDataMapHandle(userEventSlot); delete(userEventSlot); userEventSlot = null; });
        g.LanguageSupport languageSupport = new g.LanguageSupport();
        InitializeLanguageSupport(&languageSupport);
        // message wraps the handle held in the first 8 bytes of languageSupport. The catch casts
        // its target to string to report the step that failed, and the finally frees it on both
        // success and failure.
        GCHandle message = GCHandle.FromIntPtr(new IntPtr(*((long*)&languageSupport)));
        try
        {
            // Raised before the steps run, so the decrement in HandleUnloadFailure during the
            // catch returns the count to its prior value.
            Interlocked.Increment(ref registrationCount);
            ThrowDefaultAppDomainLoadError(&languageSupport);
            RegisterUnloadEvents(&languageSupport);
            // Set only after both steps succeed: unloadPending arms OnUnloadEvent, and
            // mainModuleReady makes IsMainModuleReady return true.
            unloadPending = 1;
            mainModuleReady = true;
        }
        catch (Exception e)
        {
            // HandleUnloadFailure runs before the throw so the registration is undone first.
            // ThrowModuleLoadError then throws, and an exception leaving a static constructor
            // reaches callers wrapped in TypeInitializationException.
            HandleUnloadFailure(&languageSupport, e);
            ThrowModuleLoadError((string)message.Target, e);
        }
        finally
        {
            message.Free();
        }
    }
}
