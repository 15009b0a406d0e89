// Stand-in for the host's message catalog: a message id owns the text of its key in native memory,
// and every message record of the catalog and of the .NET interface starts with one.
namespace resource_core
{
    internal unsafe struct BaseMsgID
    {
        internal sbyte* key;
    }
}

namespace component_MATLAB.component_NET.catalog_AddAssembly
{
    internal struct key_LoadError { internal resource_core.BaseMsgID Base; }
    internal struct key_nameConflict { internal resource_core.BaseMsgID Base; }
}

namespace component_MATLAB.component_NET.catalog_CLRException
{
    internal struct key_AddArrayConversions { internal resource_core.BaseMsgID Base; }
    internal struct key_AddAssembly { internal resource_core.BaseMsgID Base; }
    internal struct key_AddConstructors { internal resource_core.BaseMsgID Base; }
    internal struct key_AddEnumerations { internal resource_core.BaseMsgID Base; }
    internal struct key_AddEventListener { internal resource_core.BaseMsgID Base; }
    internal struct key_AddEvents { internal resource_core.BaseMsgID Base; }
    internal struct key_AddFields { internal resource_core.BaseMsgID Base; }
    internal struct key_AddMethods { internal resource_core.BaseMsgID Base; }
    internal struct key_AddProperties { internal resource_core.BaseMsgID Base; }
    internal struct key_AddSuperClasses { internal resource_core.BaseMsgID Base; }
    internal struct key_BuildGenericType { internal resource_core.BaseMsgID Base; }
    internal struct key_CloneObject { internal resource_core.BaseMsgID Base; }
    internal struct key_CreateObject { internal resource_core.BaseMsgID Base; }
    internal struct key_DelegateCombineMethod { internal resource_core.BaseMsgID Base; }
    internal struct key_DelegateConstructor { internal resource_core.BaseMsgID Base; }
    internal struct key_DelegateRemoveAllMethod { internal resource_core.BaseMsgID Base; }
    internal struct key_DelegateRemoveMethod { internal resource_core.BaseMsgID Base; }
    internal struct key_FieldGet { internal resource_core.BaseMsgID Base; }
    internal struct key_FieldSet { internal resource_core.BaseMsgID Base; }
    internal struct key_InvokeGenericMethod { internal resource_core.BaseMsgID Base; }
    internal struct key_MethodInvoke { internal resource_core.BaseMsgID Base; }
    internal struct key_PropertyGet { internal resource_core.BaseMsgID Base; }
    internal struct key_PropertySet { internal resource_core.BaseMsgID Base; }
    internal struct key_TypeError { internal resource_core.BaseMsgID Base; }
}

namespace component_MATLAB.component_NET.catalog_InvokeGenericMethod
{
    internal struct key_NonStatic { internal resource_core.BaseMsgID Base; }
    internal struct key_Static { internal resource_core.BaseMsgID Base; }
}

namespace component_MATLAB.component_NET.catalog_NETCOMConstructor
{
    internal struct key_InvalidInput { internal resource_core.BaseMsgID Base; }
    internal struct key_InvalidType { internal resource_core.BaseMsgID Base; }
}

namespace component_MATLAB.component_NET.catalog_NETConversionMaps
{
    internal struct key_ClassCreation { internal resource_core.BaseMsgID Base; }
}

namespace component_MATLAB.component_NET.catalog_NETDelegateConstructor
{
    internal struct key_InvalidTargetType { internal resource_core.BaseMsgID Base; }
    internal struct key_TargetTypeLoadError { internal resource_core.BaseMsgID Base; }
}

namespace component_MATLAB.component_NET.catalog_NetConversion
{
    internal struct key_ArrayTypeConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_COMConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_CharArrayConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_DecimalConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_DelegateConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_InvalidCellElement { internal resource_core.BaseMsgID Base; }
    internal struct key_NonRectJaggedArray { internal resource_core.BaseMsgID Base; }
    internal struct key_NullableConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_NullableTypeConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_ObjectArrayConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_ObjectConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_StringArrayConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_StringConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_UndefinedConversion { internal resource_core.BaseMsgID Base; }
    internal struct key_UnsupportedCellElement { internal resource_core.BaseMsgID Base; }
}

namespace component_MATLAB.component_NET.catalog_explicitCast
{
    internal struct key_UnsupportedInterfaceEvents { internal resource_core.BaseMsgID Base; }
}

namespace MATLAB.NET
{
    internal struct ArrayConversionError { internal resource_core.BaseMsgID Base; }
    internal struct CLRException { internal resource_core.BaseMsgID Base; }
    internal struct DATA_MARSHAL_ERR { internal resource_core.BaseMsgID Base; }
    internal struct EMPTYOBJECT { internal resource_core.BaseMsgID Base; }
    internal struct IncorrectArgCount { internal resource_core.BaseMsgID Base; }
    internal struct INVALIDOBJECT { internal resource_core.BaseMsgID Base; }
    internal struct InvalidClassName { internal resource_core.BaseMsgID Base; }
    internal struct InvalidParameterName { internal resource_core.BaseMsgID Base; }
    internal struct InvalidParameterValue { internal resource_core.BaseMsgID Base; }
    internal struct InvalidValueType { internal resource_core.BaseMsgID Base; }
    internal struct invokeStaticGenericMethod { internal resource_core.BaseMsgID Base; }
    internal struct NAMESPACE_ERR { internal resource_core.BaseMsgID Base; }
    internal struct NETExceptionMessage { internal resource_core.BaseMsgID Base; }
    internal struct NoGenericMethod { internal resource_core.BaseMsgID Base; }
    internal struct NoMatchingGenericMethod { internal resource_core.BaseMsgID Base; }
    internal struct NONAMESPACE { internal resource_core.BaseMsgID Base; }
    internal struct ObjectCreationError { internal resource_core.BaseMsgID Base; }
    internal struct TYPELOAD_ERR { internal resource_core.BaseMsgID Base; }
    internal struct UnknownError { internal resource_core.BaseMsgID Base; }
    internal struct UnknownMethodInvocation { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedCOMInterfaceImpl { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedDelegateType { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedDotNetInterfaceImpl { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedDotNetSuperclass { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedGenericInterfaceImpl { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedGenericInterfaceMethods { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedInterfaceEvents { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedInterfaceIndexers { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedInterfaceProperties { internal resource_core.BaseMsgID Base; }
    internal struct UnsupportedNonHandleInterfaceImplClass { internal resource_core.BaseMsgID Base; }
}

internal partial class Module1
{
    /// <summary>
    /// The target gets its own copy of the source's key text.
    /// </summary>
    internal static unsafe void CopyBaseMsgId(resource_core.BaseMsgID* target, resource_core.BaseMsgID* source)
    {
        target->key = _strdup(source->key);
    }

    internal static unsafe void DestroyBaseMsgId(resource_core.BaseMsgID* id)
    {
        FreeBlock((void**)&id->key);
    }

    /// <summary>
    /// An assignment: the target gets a copy of the source's key, then the key it held is freed (copy
    /// first, so assigning a record to itself stays safe).
    /// </summary>
    internal static unsafe void AssignBaseMsgId(resource_core.BaseMsgID* target, resource_core.BaseMsgID* source)
    {
        sbyte* old = target->key;
        CopyBaseMsgId(target, source);
        delete(old);
    }
}
