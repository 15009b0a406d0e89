/*
 * Declares blittable layouts that stand in for the module's native records, so one pointer can be
 * read as several record types. Each derived record nests its base as its only field, so every
 * level sits at offset 0. For example, an NETLtMethod* cast to NETAssemblyMethodInfo* and then to
 * OpaqueRecord8E* reads the same 8-byte handle.
 */
using System.Runtime.InteropServices;

// The module's native records. Each OpaqueRecord8 slot holds a GCHandle as a long. A member record
// holds its reflection object's handle first, and a record cast to another starts with that one.

internal struct OpaqueRecord8A { internal long handle; }
internal struct OpaqueRecord8B { internal long handle; }
internal struct OpaqueRecord8C { internal long handle; }
internal struct OpaqueRecord8D { internal long handle; }
internal struct OpaqueRecord8E { internal long handle; }
internal struct OpaqueRecord8F { internal long handle; }
internal struct OpaqueRecord8G { internal long handle; }
internal struct OpaqueRecord8H { internal long handle; }
internal struct OpaqueRecord8I { internal long handle; }
internal struct OpaqueRecord8J { internal long handle; }
internal struct OpaqueRecord8K { internal long handle; }
internal struct OpaqueRecord8L { internal long handle; }

/// <summary>
/// The layout is that of mcos.COSInterfacePtr, not a handle slot.
/// </summary>
internal struct CosPointer { internal mcos.COSInterfacePtr Base; }

/// <summary>
/// The first field is MapStorage, whose single block pointer DestroyMap frees and then nulls.
/// </summary>
internal struct MethodSignatureMap { internal NativeLayouts.MapStorage Base; }

namespace dotnetcli
{
    // The handle of the object in the first 8 bytes of 16.
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct NETTypeObject { internal OpaqueRecord8A handle; }

    /// <summary>
    /// Every operator and converter method record from NETEnumDoubleMethod through NETGeMethod
    /// nests this record, so they all share its OpaqueRecord8E handle at offset 0.
    /// </summary>
    internal struct NETAssemblyMethodInfo { internal OpaqueRecord8E method; }
    internal struct NETPropInfo { internal OpaqueRecord8F property; }
    internal struct NETConstructor { internal OpaqueRecord8B constructor; }
    internal struct NETEventInfo { internal OpaqueRecord8C eventInfo; }
    internal struct NETField { internal OpaqueRecord8D field; }
    /// <summary>
    /// NETDelegateConstructorBase and NETGenericClassData both start with OpaqueRecord8H, so each
    /// can be read through the other's pointer.
    /// </summary>
    internal struct NETDelegateConstructorBase { internal OpaqueRecord8H delegateType; }
    internal struct NETGenericClassData { internal OpaqueRecord8H type; }

    internal struct NETDelegateConstructor { internal NETDelegateConstructorBase Base; }
    internal struct NETDelegateConstructorForNetBinding { internal NETDelegateConstructorBase Base; }
    /// <summary>
    /// This nests two levels deep, NETInterfaceImplPrivateCtor inside NETConstructor inside
    /// OpaqueRecord8B, and still sits at offset 0.
    /// </summary>
    internal struct NETInterfaceImplPrivateCtor { internal NETConstructor Base; }
    internal struct NETValueObjectProperty { internal NETPropInfo Base; }
    internal struct NETEnumDoubleMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETCellConverterMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETBitwiseBinaryOps { internal NETAssemblyMethodInfo Base; }
    internal struct NETBitwiseOrMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETBitwiseAndMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETBitwiseXorMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETBitwiseNotMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETRelationalEqOps { internal NETAssemblyMethodInfo Base; }
    internal struct NETEqMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETNeMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETRelationalIneqOps { internal NETAssemblyMethodInfo Base; }
    internal struct NETLtMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETLeMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETGtMethod { internal NETAssemblyMethodInfo Base; }
    internal struct NETGeMethod { internal NETAssemblyMethodInfo Base; }
    /// <summary>
    /// These two converters wrap mcos.COSTypeConversion rather than a handle slot, so they hold no
    /// GCHandle.
    /// </summary>
    internal struct StringArrayConverter { internal mcos.COSTypeConversion Base; }
    internal struct ObjectArrayConverter { internal mcos.COSTypeConversion Base; }

    /// <summary>
    /// A C# struct with no fields still has a size of 1 byte, so these records carry no handle and
    /// nothing can be read through pointers to them.
    /// </summary>
    internal struct NETCOMConstructor { }
    internal struct NETClassInfo { }
    internal struct NETInterfaceClassInfo { }
    internal struct NETInterfaceImplClassInfo { }
    internal struct NETInterfaceCustomMetaClass { }
    internal struct StringConverter { }
    internal struct CharArrayConverter { }
    internal struct NETEventData { }
    internal struct NETAssemblyPackageInfo { }
    internal struct NETDisplayMethod { }
}
