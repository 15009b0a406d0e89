using System;

internal partial class Module1
{
    /// <summary>
    /// Reinterprets the pointer as the shared-count base record and hands it to ReleaseSharedCount.
    /// ReleaseSharedCountBase and ReleaseSharedCountLink below do the same for their own record
    /// types, so all three end in one release routine.
    /// </summary>
    internal static unsafe void ReleaseSharedHandle(boost.detail.SharedCountRef* sharedCount)
    {
        ReleaseSharedCount((boost.detail.sp_counted_base*)sharedCount);
    }

    /// <summary>
    /// The variant visitor records here and in ReleaseVariantDestroyer, ReleaseAssignStorage and
    /// ReleaseAssigner are all torn down as plain VariantStorage by DestroyVariantStorage.
    /// </summary>
    internal static unsafe void DestroyCopyInto(boost.detail.variant.copy_into* visitor)
    {
        DestroyVariantStorage((boost.VariantStorage*)visitor);
    }

    /// <summary>
    /// Message-id records such as this one and the many key_ and error types below have no teardown
    /// of their own. Each is viewed as a BaseMsgID and destroyed by DestroyBaseMsgId.
    /// </summary>
    internal static unsafe void DestroyDataMarshalError(MATLAB.NET.DATA_MARSHAL_ERR* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyUnknownError(MATLAB.NET.UnknownError* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    /// <summary>
    /// Copies rhs into target through the date_time view of the duration and returns target, so the
    /// call behaves like an assignment operator whose result can be used again.
    /// </summary>
    internal static unsafe boost.posix_time.time_duration* AssignTimeDuration(boost.posix_time.time_duration* target, boost.posix_time.time_duration* rhs)
    {
        CopyDuration((boost.date_time.time_duration*)target, (boost.date_time.time_duration*)rhs);
        return target;
    }

    /// <summary>
    /// Initializes the visitor's storage in place rather than allocating, and returns the same
    /// pointer it was given.
    /// </summary>
    internal static unsafe boost.detail.variant.destroyer* ResetVariantDestroyer(boost.detail.variant.destroyer* visitor)
    {
        InitVariantStorage((boost.VariantStorage*)visitor);
        return visitor;
    }

    internal static unsafe void ReleaseVariantDestroyer(boost.detail.variant.destroyer* visitor)
    {
        DestroyVariantStorage((boost.VariantStorage*)visitor);
    }

    internal static unsafe void ReleaseAssignStorage(boost.detail.variant.assign_storage* visitor)
    {
        DestroyVariantStorage((boost.VariantStorage*)visitor);
    }

    internal static unsafe void ReleaseAssigner(boost.ManagedBuffer.assigner* visitor)
    {
        DestroyVariantStorage((boost.VariantStorage*)visitor);
    }

    /// <summary>
    /// Variant holders and values go through DestroyVariantCore, not DestroyVariantStorage, because
    /// they are viewed as VariantCore records rather than visitor storage.
    /// </summary>
    internal static unsafe void DestroyVariantHolder(boost.detail.variant.VariantHolder* holder)
    {
        DestroyVariantCore((boost.VariantCore*)holder);
    }

    internal static unsafe void ReleaseSharedCountBase(boost.detail.SharedCountBase* sharedCount)
    {
        ReleaseSharedCount((boost.detail.sp_counted_base*)sharedCount);
    }

    internal static unsafe void ReleaseSharedCountLink(boost.detail.SharedCountLink* sharedCount)
    {
        ReleaseSharedCount((boost.detail.sp_counted_base*)sharedCount);
    }

    /// <summary>
    /// Bit 0 of flags decides whether the memory is freed after the contents are destroyed. For
    /// example, flags 0 only runs DestroyManagedBuffer; flags 1 or 3 also calls delete. Other bits
    /// are ignored. The returned address is the one passed in, whether or not its memory was freed.
    /// </summary>
    internal static unsafe void* DeleteManagedBuffer(boost.ManagedBuffer* buffer, uint flags)
    {
        DestroyManagedBuffer(buffer);
        if ((flags & 1u) != 0u)
            delete(buffer);
        return buffer;
    }

    /// <summary>
    /// Same destroy-then-optionally-free pattern as DeleteManagedBuffer, driven by bit 0 of flags.
    /// </summary>
    internal static unsafe void* DeleteGuardBuffer(NativeLayouts.GuardBuffer* buffer, uint flags)
    {
        DestroyGuardBuffer(buffer);
        if ((flags & 1u) != 0u)
            delete(buffer);
        return buffer;
    }

    /// <summary>
    /// Same destroy-then-optionally-free pattern as DeleteManagedBuffer, driven by bit 0 of flags.
    /// </summary>
    internal static unsafe void* DeleteConvBuffer(NativeLayouts.ConvBuffer* buffer, uint flags)
    {
        DestroyConvBuffer(buffer);
        if ((flags & 1u) != 0u)
            delete(buffer);
        return buffer;
    }

    /// <summary>
    /// Converts the object to a host array, sets that array's scope to Local, and returns the
    /// array's address widened to a 64-bit integer, which is the handle the transport methods hand
    /// back.
    /// </summary>
    internal static unsafe long ConvertObjectToMxArrayHandle(object data)
    {
        mxArray_tag* array = dotnetcli.NETMxArrayUtilities.convertNetObjectToMxArray(data);
        SetScope(array, mxVariableScope.Local);
        return new System.IntPtr(array).ToInt64();
    }

    /// <summary>
    /// url points to a null-terminated ANSI string, read with PtrToStringAnsi. Activator.GetObject
    /// builds a remoting proxy for a DataTransport at that address, and GetData fetches the object,
    /// which is then converted. Any exception, whether from the proxy, the remote call or the
    /// conversion, is written to errMsg, and 0 is returned, so a zero handle means failure.
    /// </summary>
    internal static unsafe long GetDataFromUrl(void* url, char* errMsg, uint errBuffLen)
    {
        try
        {
            return ConvertObjectToMxArrayHandle(((dotnetcli.DataTransport)System.Activator.GetObject(typeof(dotnetcli.DataTransport), System.Runtime.InteropServices.Marshal.PtrToStringAnsi((nint)url))).GetData());
        }
        catch (System.Exception e)
        {
            WriteErrorMessage(e, errMsg, errBuffLen);
            return 0L;
        }
    }

    /// <summary>
    /// Reads the static DataTransport.Data instead of a remote object. Success and failure are
    /// reported as in GetDataFromUrl: a handle, or 0 with the message in errMsg.
    /// </summary>
    internal static unsafe long GetDataFromTransport(char* errMsg, uint errBuffLen)
    {
        try
        {
            return ConvertObjectToMxArrayHandle(dotnetcli.DataTransport.Data);
        }
        catch (System.Exception e)
        {
            WriteErrorMessage(e, errMsg, errBuffLen);
            return 0L;
        }
    }

    /// <summary>
    /// The host array is converted to a .NET object before the proxy is made, so a conversion error
    /// is reported without any remote call. Returns 0 on success and -1 after writing the exception
    /// message to errMsg.
    /// </summary>
    internal static unsafe int SetDataAtUrl(void* mxData, void* url, char* errMsg, uint errBuffLen)
    {
        try
        {
            object netObjectToMxArray = dotnetcli.NETMxArrayUtilities.convertMxArrayToNetObject((mxArray_tag*)mxData);
            ((dotnetcli.DataTransport)System.Activator.GetObject(typeof(dotnetcli.DataTransport), System.Runtime.InteropServices.Marshal.PtrToStringAnsi((nint)url))).SetData(netObjectToMxArray);
            return 0;
        }
        catch (System.Exception e)
        {
            WriteErrorMessage(e, errMsg, errBuffLen);
            return -1;
        }
    }

    /// <summary>
    /// Local counterpart of SetDataAtUrl: stores the converted object in the static
    /// DataTransport.Data. Returns 0 on success, or -1 with the message in errMsg.
    /// </summary>
    internal static unsafe int SetTransportData(void* mxData, char* errMsg, uint errBuffLen)
    {
        try
        {
            dotnetcli.DataTransport.Data = dotnetcli.NETMxArrayUtilities.convertMxArrayToNetObject((mxArray_tag*)mxData);
            return 0;
        }
        catch (System.Exception e)
        {
            WriteErrorMessage(e, errMsg, errBuffLen);
            return -1;
        }
    }

    /// <summary>
    /// Writes the exception's message into the caller's UTF-16 buffer, cut to errBuffLen - 1 chars
    /// and null-terminated. A buffer of no length gets nothing.
    /// </summary>
    internal static unsafe void WriteErrorMessage(System.Exception e, char* errMsg, uint errBuffLen)
    {
        // Must come before errBuffLen - 1u. For 0 that expression would wrap to uint.MaxValue and
        // the copy would be bounded only by the message length, not by the buffer.
        if (errBuffLen == 0u)
            return;
        string message = e.Message;
        // Leaves room for the terminator. A 10-char message with errBuffLen 4 gives length 3:
        // chars 0 to 2 are written and '\0' goes to index 3. A 2-char message with the same buffer
        // gives length 2, with '\0' at index 2.
        int length = (int)System.Math.Min((uint)message.Length, errBuffLen - 1u);
        for (int i = 0; i < length; i++)
            errMsg[i] = message[i];
        errMsg[length] = '\0';
    }

    internal static unsafe void DestroyUndefinedConversionKey(component_MATLAB.component_NET.catalog_NetConversion.key_UndefinedConversion* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyNonRectJaggedArrayKey(component_MATLAB.component_NET.catalog_NetConversion.key_NonRectJaggedArray* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyClrException(MATLAB.NET.CLRException* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    /// <summary>
    /// Gives false for every method record; the argument is not read.
    /// </summary>
    internal static unsafe bool ShouldDisplayMethod(dotnetcli.NETDisplayMethod* method)
    {
        return false;
    }

    internal static unsafe void DestroyMethodInvokeKey(component_MATLAB.component_NET.catalog_CLRException.key_MethodInvoke* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyEmptyObject(MATLAB.NET.EMPTYOBJECT* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyCellConverterMethod(dotnetcli.NETCellConverterMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyInvalidParameterName(MATLAB.NET.InvalidParameterName* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyInvalidValueType(MATLAB.NET.InvalidValueType* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyInvalidParameterValue(MATLAB.NET.InvalidParameterValue* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyIncorrectArgCount(MATLAB.NET.IncorrectArgCount* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    /// <summary>
    /// A normal (not weak or pinned) GCHandle keeps the MethodInfo alive until FreeMethodInfoHandle
    /// is called. The handle's value is stored as a long in the record's first eight bytes, which
    /// is where the Free and Get methods read it.
    /// </summary>
    internal static unsafe OpaqueRecord8E* AllocateMethodInfoHandle(OpaqueRecord8E* handle, System.Reflection.MethodInfo target)
    {
        *(long*)handle = ((System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(target)).ToInt64();
        return handle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeMethodInfoHandle(OpaqueRecord8E* handle)
    {
        // Rebuilds the GCHandle from the stored long. After Free the slot is set to 0, so a second
        // free meets a zero handle; casting a zero IntPtr to GCHandle throws
        // InvalidOperationException, so it does not free twice.
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Reflection.MethodInfo GetMethodInfoFromHandle(OpaqueRecord8E* handle)
    {
        // Reads the handle without freeing it. A null target gives null. A target that is not a
        // MethodInfo makes the cast throw InvalidCastException.
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        return (System.Reflection.MethodInfo)gcHandle.Target;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Type GetTypeFromHandle2(OpaqueRecord8H* handle)
    {
        // Same read as GetMethodInfoFromHandle, but the slot belongs to an OpaqueRecord8H and the
        // target is cast to System.Type.
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        return (System.Type)gcHandle.Target;
    }

    internal static unsafe void DestroyVariantValue(boost.detail.variant.VariantValue* value)
    {
        DestroyVariantCore((boost.VariantCore*)value);
    }

    /// <summary>
    /// The assign wrappers copy the message id through the BaseMsgID view and return target, so
    /// they act like assignment operators.
    /// </summary>
    internal static unsafe component_MATLAB.component_NET.catalog_CLRException.key_MethodInvoke* AssignMethodInvokeKey(component_MATLAB.component_NET.catalog_CLRException.key_MethodInvoke* target, component_MATLAB.component_NET.catalog_CLRException.key_MethodInvoke* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe MATLAB.NET.EMPTYOBJECT* AssignEmptyObject(MATLAB.NET.EMPTYOBJECT* target, MATLAB.NET.EMPTYOBJECT* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe MATLAB.NET.InvalidParameterName* AssignInvalidParameterName(MATLAB.NET.InvalidParameterName* target, MATLAB.NET.InvalidParameterName* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe MATLAB.NET.InvalidValueType* AssignInvalidValueType(MATLAB.NET.InvalidValueType* target, MATLAB.NET.InvalidValueType* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe MATLAB.NET.InvalidParameterValue* AssignInvalidParameterValue(MATLAB.NET.InvalidParameterValue* target, MATLAB.NET.InvalidParameterValue* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe MATLAB.NET.IncorrectArgCount* AssignIncorrectArgCount(MATLAB.NET.IncorrectArgCount* target, MATLAB.NET.IncorrectArgCount* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    /// <summary>
    /// Same destroy-then-optionally-free pattern as DeleteManagedBuffer, with DestroyProtectedArray
    /// as the destroy step.
    /// </summary>
    internal static unsafe void* DeleteProtectedMxArray(Mprotected_mxArray* array, uint flags)
    {
        DestroyProtectedArray(array);
        if ((flags & 1u) != 0u)
            delete(array);
        return array;
    }

    /// <summary>
    /// Stores a GCHandle for obj in the type object's first eight bytes. It is released through
    /// FreeObjectHandle, either by DeleteTypeObject or by ReleaseTypeObject.
    /// </summary>
    internal static unsafe dotnetcli.NETTypeObject* AllocateTypeObjectHandle(dotnetcli.NETTypeObject* typeObject, object obj)
    {
        *(long*)typeObject = ((System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(obj)).ToInt64();
        return typeObject;
    }

    /// <summary>
    /// Reads through the OpaqueRecord8A view, which matches the layout AllocateTypeObjectHandle
    /// writes: one handle value in the first eight bytes.
    /// </summary>
    internal static unsafe object GetTypeObjectTarget(dotnetcli.NETTypeObject* typeObject)
    {
        return GetObjectHandleTarget((OpaqueRecord8A*)typeObject);
    }

    /// <summary>
    /// No default value is offered for any property; null is returned whatever record is given.
    /// </summary>
    internal static unsafe sbyte* GetPropertyDefaultValue(dotnetcli.NETPropInfo* property)
    {
        return null;
    }

    /// <summary>
    /// Clears the given value and returns the same pointer; nothing about the property is read.
    /// </summary>
    internal static unsafe mcos.COSValue* ClearPropertyValue(dotnetcli.NETPropInfo* property, mcos.COSValue* cv)
    {
        ClearCosValue(cv);
        return cv;
    }

    /// <summary>
    /// This flag and the ones below ignore the record and answer the same for every property:
    /// readable, not writable, not indexed, not hidden, visible, not abstract, virtual or sealed,
    /// not enumerable, public, cacheable, not browsable, not obsolete.
    /// </summary>
    internal static unsafe bool CanReadProperty(dotnetcli.NETPropInfo* property)
    {
        return true;
    }

    internal static unsafe bool CanWriteProperty(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    internal static unsafe bool IsPropertyIndexed(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    internal static unsafe bool IsPropertyHidden(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    internal static unsafe bool IsPropertyVisible(dotnetcli.NETPropInfo* property)
    {
        return true;
    }

    internal static unsafe bool IsPropertyAbstract(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    internal static unsafe bool IsPropertyVirtual(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    internal static unsafe bool IsPropertySealed(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    internal static unsafe bool IsPropertyEnumerable(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    internal static unsafe bool IsPropertyPublic(dotnetcli.NETPropInfo* property)
    {
        return true;
    }

    internal static unsafe bool IsPropertyCacheable(dotnetcli.NETPropInfo* property)
    {
        return true;
    }

    internal static unsafe bool IsPropertyBrowsable(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    internal static unsafe bool IsPropertyObsolete(dotnetcli.NETPropInfo* property)
    {
        return false;
    }

    /// <summary>
    /// Every field counts as not hidden.
    /// </summary>
    internal static unsafe bool IsFieldHidden(dotnetcli.NETField* field)
    {
        return false;
    }

    /// <summary>
    /// Every value-object property counts as visible, writable and not hidden.
    /// </summary>
    internal static unsafe bool IsValuePropertyVisible(dotnetcli.NETValueObjectProperty* property)
    {
        return true;
    }

    internal static unsafe bool IsValuePropertyReadOnly(dotnetcli.NETValueObjectProperty* property)
    {
        return false;
    }

    internal static unsafe bool IsValuePropertyHidden(dotnetcli.NETValueObjectProperty* property)
    {
        return false;
    }

    internal static unsafe void DestroyPropertyGetKey(component_MATLAB.component_NET.catalog_CLRException.key_PropertyGet* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyPropertySetKey(component_MATLAB.component_NET.catalog_CLRException.key_PropertySet* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyFieldGetKey(component_MATLAB.component_NET.catalog_CLRException.key_FieldGet* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyFieldSetKey(component_MATLAB.component_NET.catalog_CLRException.key_FieldSet* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyCloneObjectKey(component_MATLAB.component_NET.catalog_CLRException.key_CloneObject* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    /// <summary>
    /// The value-object property is handled as a NETPropInfo, so releasing it frees the
    /// PropertyInfo handle stored in its first eight bytes.
    /// </summary>
    internal static unsafe void ReleaseValueObjectProperty(dotnetcli.NETValueObjectProperty* property)
    {
        DestroyPropInfo((dotnetcli.NETPropInfo*)property);
    }

    /// <summary>
    /// Frees the handle of the PropertyInfo that the property record holds first.
    /// </summary>
    internal static unsafe void DestroyPropInfo(dotnetcli.NETPropInfo* property)
    {
        FreePropertyInfoHandle((OpaqueRecord8F*)property);
    }

    /// <summary>
    /// The .NET object that the host interface stands for: its type object's target.
    /// </summary>
    internal static unsafe object GetInterfaceObject(mcos.COSInterface* cosi)
    {
        return GetTypeObjectTarget(cosi->typeObject);
    }

    /// <summary>
    /// Looks up the .NET object behind the interface node and allocates a fresh 16-byte record on
    /// the native heap. It stores a new GCHandle for that object in the record's first eight bytes,
    /// then initializes cv with the record, so the value holds its own handle separate from the
    /// node's.
    /// </summary>
    internal static unsafe mcos.COSValue* CreateValueObjectHandle(dotnetcli.NETValueObjectProperty* property, mcos.COSValue* cv, mcos.COSInterface* node)
    {
        object obj = GetInterfaceObject(node);
        dotnetcli.NETTypeObject* ptr1 = (dotnetcli.NETTypeObject*)@new(16UL);
        dotnetcli.NETTypeObject* ptr2 = null;
        // flag becomes true once the record has been dealt with, whether the handle was stored or
        // the allocation came back null.
        bool flag = false;
        try
        {
            if (ptr1 != null)
            {
                *(long*)ptr1 = ((System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(obj)).ToInt64();
                ptr2 = ptr1;
                flag = true;
            }
            else
                flag = true;
        }
        finally
        {
            // Reached with flag false only if GCHandle.Alloc threw. The 16-byte block is then
            // freed so it does not leak, and the exception carries on to the caller.
            if (!flag)
                delete(ptr1);
        }
        // ptr2 is still null when @new returned null, so cv is then initialized with a null
        // record.
        InitCosValue(cv, ptr2);
        return cv;
    }

    /// <summary>
    /// The GCHandle is freed before the record memory, because the handle value is read out of that
    /// memory. Bit 0 of flags decides whether delete is called, as in DeleteManagedBuffer.
    /// </summary>
    internal static unsafe void* DeleteTypeObject(dotnetcli.NETTypeObject* typeObject, uint flags)
    {
        FreeObjectHandle((OpaqueRecord8A*)typeObject);
        if ((flags & 1u) != 0u)
            delete(typeObject);
        return typeObject;
    }

    internal static unsafe void ReleaseTypeObject(dotnetcli.NETTypeObject* typeObject)
    {
        FreeObjectHandle((OpaqueRecord8A*)typeObject);
    }

    /// <summary>
    /// General form of the handle pattern: a normal GCHandle for target, with its value stored as a
    /// long in the first eight bytes. The Free, Set and Get methods below read the same slot.
    /// </summary>
    internal static unsafe OpaqueRecord8A* AllocateObjectHandle(OpaqueRecord8A* handle, object target)
    {
        *(long*)handle = ((System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(target)).ToInt64();
        return handle;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeObjectHandle(OpaqueRecord8A* handle)
    {
        // Frees the handle and zeroes the slot, so any later Free or Get on this record meets a
        // zero handle and throws rather than reaching a freed one.
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe OpaqueRecord8A* SetObjectHandleTarget(OpaqueRecord8A* handle, object target)
    {
        // Changes the target of the existing handle in place. No new handle is made and the stored
        // long stays the same, so every reader of this slot sees the new target.
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        gcHandle.Target = target;
        return handle;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe object GetObjectHandleTarget(OpaqueRecord8A* handle)
    {
        // Returns the target as object without freeing the handle, so ownership stays with the
        // record.
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        return gcHandle.Target;
    }

    /// <summary>
    /// Same handle pattern, keeping a PropertyInfo alive. DestroyPropInfo frees it through
    /// FreePropertyInfoHandle.
    /// </summary>
    internal static unsafe OpaqueRecord8F* AllocatePropertyInfoHandle(OpaqueRecord8F* handle, System.Reflection.PropertyInfo target)
    {
        *(long*)handle = ((System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(target)).ToInt64();
        return handle;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreePropertyInfoHandle(OpaqueRecord8F* handle)
    {
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Reflection.PropertyInfo GetPropertyInfoFromHandle(OpaqueRecord8F* handle)
    {
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        return (System.Reflection.PropertyInfo)gcHandle.Target;
    }

    /// <summary>
    /// Same handle pattern, keeping a FieldInfo alive until FreeFieldInfoHandle zeroes the slot.
    /// </summary>
    internal static unsafe OpaqueRecord8D* AllocateFieldInfoHandle(OpaqueRecord8D* handle, System.Reflection.FieldInfo target)
    {
        *(long*)handle = ((System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(target)).ToInt64();
        return handle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeFieldInfoHandle(OpaqueRecord8D* handle)
    {
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        gcHandle.Free();
        *(long*)handle = 0L;
    }

    [System.Security.SecuritySafeCritical]
    internal static unsafe System.Reflection.FieldInfo GetFieldInfoFromHandle(OpaqueRecord8D* handle)
    {
        nint num = new System.IntPtr(*(long*)handle);
        System.Runtime.InteropServices.GCHandle gcHandle = (System.Runtime.InteropServices.GCHandle)num;
        return (System.Reflection.FieldInfo)gcHandle.Target;
    }

    internal static unsafe component_MATLAB.component_NET.catalog_CLRException.key_PropertyGet* AssignPropertyGetKey(component_MATLAB.component_NET.catalog_CLRException.key_PropertyGet* target, component_MATLAB.component_NET.catalog_CLRException.key_PropertyGet* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe component_MATLAB.component_NET.catalog_CLRException.key_PropertySet* AssignPropertySetKey(component_MATLAB.component_NET.catalog_CLRException.key_PropertySet* target, component_MATLAB.component_NET.catalog_CLRException.key_PropertySet* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe component_MATLAB.component_NET.catalog_CLRException.key_FieldGet* AssignFieldGetKey(component_MATLAB.component_NET.catalog_CLRException.key_FieldGet* target, component_MATLAB.component_NET.catalog_CLRException.key_FieldGet* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe component_MATLAB.component_NET.catalog_CLRException.key_FieldSet* AssignFieldSetKey(component_MATLAB.component_NET.catalog_CLRException.key_FieldSet* target, component_MATLAB.component_NET.catalog_CLRException.key_FieldSet* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    internal static unsafe component_MATLAB.component_NET.catalog_CLRException.key_CloneObject* AssignCloneObjectKey(component_MATLAB.component_NET.catalog_CLRException.key_CloneObject* target, component_MATLAB.component_NET.catalog_CLRException.key_CloneObject* source)
    {
        AssignBaseMsgId((resource_core.BaseMsgID*)target, (resource_core.BaseMsgID*)source);
        return target;
    }

    /// <summary>
    /// Events expose no add or remove accessor name here; both accessor methods return null.
    /// </summary>
    internal static unsafe sbyte* GetEventAddAccessor(dotnetcli.NETEventInfo* eventInfo)
    {
        return null;
    }

    internal static unsafe sbyte* GetEventRemoveAccessor(dotnetcli.NETEventInfo* eventInfo)
    {
        return null;
    }

    /// <summary>
    /// Every event counts as public and enabled. Its member access is Public and its default access
    /// is Private, whatever record is passed.
    /// </summary>
    internal static unsafe bool IsEventPublic(dotnetcli.NETEventInfo* eventInfo)
    {
        return true;
    }

    internal static unsafe mcos.MemberAccess GetEventMemberAccess(dotnetcli.NETEventInfo* eventInfo)
    {
        return mcos.MemberAccess.Public;
    }

    internal static unsafe mcos.MemberAccess GetEventDefaultAccess(dotnetcli.NETEventInfo* eventInfo)
    {
        return mcos.MemberAccess.Private;
    }

    internal static unsafe bool IsEventEnabled(dotnetcli.NETEventInfo* eventInfo)
    {
        return true;
    }

    /// <summary>
    /// The operator method records here and below are all viewed as NETAssemblyMethodInfo and torn
    /// down by DestroyAssemblyMethodInfo.
    /// </summary>
    internal static unsafe void DestroyBitwiseBinaryOps(dotnetcli.NETBitwiseBinaryOps* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyBitwiseOrMethod(dotnetcli.NETBitwiseOrMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyBitwiseAndMethod(dotnetcli.NETBitwiseAndMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyBitwiseXorMethod(dotnetcli.NETBitwiseXorMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyBitwiseNotMethod(dotnetcli.NETBitwiseNotMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    /// <summary>
    /// Returns false for every relational-equality record.
    /// </summary>
    internal static unsafe bool CanCompareRelationalEq(dotnetcli.NETRelationalEqOps* method)
    {
        return false;
    }

    internal static unsafe void DestroyRelationalEqOps(dotnetcli.NETRelationalEqOps* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyEqMethod(dotnetcli.NETEqMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyNeMethod(dotnetcli.NETNeMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyRelationalIneqOps(dotnetcli.NETRelationalIneqOps* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyLtMethod(dotnetcli.NETLtMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyLeMethod(dotnetcli.NETLeMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyGtMethod(dotnetcli.NETGtMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyGeMethod(dotnetcli.NETGeMethod* method)
    {
        DestroyAssemblyMethodInfo((dotnetcli.NETAssemblyMethodInfo*)method);
    }

    internal static unsafe void DestroyAddEnumerationsKey(component_MATLAB.component_NET.catalog_CLRException.key_AddEnumerations* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyAddSuperClassesKey(component_MATLAB.component_NET.catalog_CLRException.key_AddSuperClasses* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyAddConstructorsKey(component_MATLAB.component_NET.catalog_CLRException.key_AddConstructors* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyAddPropertiesKey(component_MATLAB.component_NET.catalog_CLRException.key_AddProperties* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyAddFieldsKey(component_MATLAB.component_NET.catalog_CLRException.key_AddFields* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyAddMethodsKey(component_MATLAB.component_NET.catalog_CLRException.key_AddMethods* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyAddEventsKey(component_MATLAB.component_NET.catalog_CLRException.key_AddEvents* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    internal static unsafe void DestroyAddArrayConversionsKey(component_MATLAB.component_NET.catalog_CLRException.key_AddArrayConversions* message)
    {
        DestroyBaseMsgId((resource_core.BaseMsgID*)message);
    }

    /// <summary>
    /// The order is fixed: superclasses, constructors, methods and array conversions are added for
    /// every type. An enum then gets its names, bitwise methods only if it carries [Flags], double
    /// and underlying-type conversions, and eq through ge. Any other type gets properties, fields
    /// and events instead. For example, a [Flags] enum over byte gains bitand, bitor, bitxor,
    /// bitnot, double, the map's name for System.Byte, and the six relational methods.
    /// </summary>
    internal static unsafe void PopulateClassInfo(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        AddSuperclasses(classInfo, cls, t);
        AddConstructors(classInfo, cls, t);
        AddMethods(classInfo, cls, t);
        AddArrayConversions(classInfo, cls, t);
        if (t.IsEnum)
        {
            AddEnumerations(classInfo, cls, t);
            if (System.Attribute.IsDefined(t, typeof(System.FlagsAttribute)))
                AddBitwiseMethods(classInfo, cls);
            AddNumericConversions(classInfo, cls, t);
            AddRelationalMethods(classInfo, cls);
        }
        else
        {
            AddProperties(classInfo, cls, t);
            AddFields(classInfo, cls, t);
            AddEvents(classInfo, cls, t);
        }
    }

    // The steps of PopulateClassInfo. Each records on the host class description, by host name, the
    // public members of one kind.

    /// <summary>
    /// The superclasses: the base type and the interfaces.
    /// </summary>
    internal static unsafe void AddSuperclasses(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        // BaseType is null for System.Object and for interface types, so those add no base entry.
        // GetInterfaces returns every interface the type implements, including those inherited,
        // and each one becomes a superclass entry.
        if (t.BaseType != null)
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Superclass, ToMatlabTypeName(t.BaseType.ToString()));
        foreach (System.Type type in t.GetInterfaces())
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Superclass, ToMatlabTypeName(type.ToString()));
    }

    /// <summary>
    /// The constructors, each under the name of its class.
    /// </summary>
    internal static unsafe void AddConstructors(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        // GetConstructors returns the public instance constructors. Each adds an entry under the
        // class's own name, so three overloads add that same name three times.
        foreach (System.Reflection.ConstructorInfo constructor in t.GetConstructors())
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Constructor, ToMatlabTypeName(t.ToString()));
    }

    /// <summary>
    /// The methods. Property and event accessors have special names and are left out; operators,
    /// special too, stay.
    /// </summary>
    internal static unsafe void AddMethods(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        foreach (System.Reflection.MethodInfo method in GetAllMethods(t))
        {
            // Special-name methods are skipped unless their name begins with op_. For example,
            // get_Count and add_Changed are left out, op_Addition is kept, and ToString, not
            // special, is kept. Overloads each add their name again.
            if (!method.IsSpecialName || method.Name.StartsWith("op_"))
                mcos.COSClass.AddMember(cls, mcos.MemberKind.Method, method.Name);
        }
    }

    /// <summary>
    /// For an array whose element type is in the conversion map, the conversion to that host class:
    /// a method named after it, such as double.
    /// </summary>
    internal static unsafe void AddArrayConversions(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        // Only arrays qualify, and only when the conversion map counts the element type as
        // primitive. The method name is whatever class name the map gives for that element type.
        if (t.IsArray && dotnetcli.NETConversionMaps.Instance.IsPrimitiveType(t.GetElementType()))
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Method, dotnetcli.NETConversionMaps.Instance.GetClassName(t.GetElementType()));
    }

    internal static unsafe void AddEnumerations(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        // Enum.GetNames returns the names sorted by their underlying values; each becomes one
        // enumeration entry.
        foreach (string name in System.Enum.GetNames(t))
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Enumeration, name);
    }

    internal static unsafe void AddBitwiseMethods(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls)
    {
        foreach (string name in new string[] { "bitand", "bitor", "bitxor", "bitnot" })
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Method, name);
    }

    /// <summary>
    /// The numeric conversions: double, and the host class of the enum's underlying type.
    /// </summary>
    internal static unsafe void AddNumericConversions(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        mcos.COSClass.AddMember(cls, mcos.MemberKind.Method, "double");
        // The second name comes from the map for the enum's underlying type. For an enum declared
        // over byte, that is the map's name for System.Byte.
        mcos.COSClass.AddMember(cls, mcos.MemberKind.Method, dotnetcli.NETConversionMaps.Instance.GetClassName(System.Enum.GetUnderlyingType(t)));
    }

    internal static unsafe void AddRelationalMethods(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls)
    {
        foreach (string name in new string[] { "eq", "ne", "lt", "le", "gt", "ge" })
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Method, name);
    }

    internal static unsafe void AddProperties(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        // Public properties of the type and of every interface it implements, with repeated keys
        // dropped by GetAllProperties.
        foreach (System.Reflection.PropertyInfo property in GetAllProperties(t))
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Property, property.Name);
    }

    internal static unsafe void AddFields(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        // Fields come from t.GetFields() alone, that is, the public fields, with no walk over
        // interfaces.
        foreach (System.Reflection.FieldInfo field in t.GetFields())
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Field, field.Name);
    }

    internal static unsafe void AddEvents(dotnetcli.NETClassInfo* classInfo, mcos.COSClass* cls, System.Type t)
    {
        // Public events of the type and of every interface it implements, gathered by
        // GetAllEvents.
        foreach (System.Reflection.EventInfo eventInfo in GetAllEvents(t))
            mcos.COSClass.AddMember(cls, mcos.MemberKind.Event, eventInfo.Name);
    }

    internal static unsafe void InitializeTypeObjectWithInterface(dotnetcli.NETTypeObject* typeObject, object obj, mcos.COSInterface* cosi)
    {
        // The handle is allocated first, even for a null obj, since GCHandle.Alloc accepts null.
        // The type object is set up whether or not an adapter follows.
        AllocateTypeObjectHandle(typeObject, obj);
        if (obj == null || cosi == null)
            return;
        try
        {
            // The adapter is only attempted when both obj and cosi are non-null. Any exception
            // from it is swallowed, so the caller still gets an initialized type object and no
            // error.
            GetOrCreateObjectAdapter(obj, cosi);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// The dictionary serves as a set. Add throws ArgumentException for a key equal to one already
    /// present, and the catch skips it, so a method reached through several paths is kept once. The
    /// shared value object is only a placeholder.
    /// </summary>
    internal static void CollectMethods(System.Type type, System.Collections.Generic.Dictionary<System.Reflection.MethodInfo, object> methods)
    {
        object value = new object();
        foreach (System.Reflection.MethodInfo key in type.GetMethods())
        {
            try
            {
                methods.Add(key, value);
            }
            catch (System.ArgumentException)
            {
            }
        }
        // Recurses into each interface. GetInterfaces already includes inherited interfaces, so
        // the same interface can be visited more than once, and the duplicate check above absorbs
        // the repeats.
        foreach (System.Type type1 in type.GetInterfaces())
            CollectMethods(type1, methods);
    }

    internal static System.Reflection.MethodInfo[] GetAllMethods(System.Type type)
    {
        System.Collections.Generic.Dictionary<System.Reflection.MethodInfo, object> methods = new System.Collections.Generic.Dictionary<System.Reflection.MethodInfo, object>();
        CollectMethods(type, methods);
        System.Collections.Generic.Dictionary<System.Reflection.MethodInfo, object>.KeyCollection keys = methods.Keys;
        // The array is sized to the number of distinct keys before the keys are copied into it.
        System.Reflection.MethodInfo[] array = new System.Reflection.MethodInfo[methods.Count];
        keys.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// Same set-by-dictionary collection as CollectMethods, applied to public properties.
    /// </summary>
    internal static void CollectProperties(System.Type type, System.Collections.Generic.Dictionary<System.Reflection.PropertyInfo, object> properties)
    {
        object value = new object();
        foreach (System.Reflection.PropertyInfo key in type.GetProperties())
        {
            try
            {
                properties.Add(key, value);
            }
            catch (System.ArgumentException)
            {
            }
        }
        foreach (System.Type type1 in type.GetInterfaces())
            CollectProperties(type1, properties);
    }

    internal static System.Reflection.PropertyInfo[] GetAllProperties(System.Type type)
    {
        System.Collections.Generic.Dictionary<System.Reflection.PropertyInfo, object> properties = new System.Collections.Generic.Dictionary<System.Reflection.PropertyInfo, object>();
        CollectProperties(type, properties);
        System.Collections.Generic.Dictionary<System.Reflection.PropertyInfo, object>.KeyCollection keys = properties.Keys;
        System.Reflection.PropertyInfo[] array = new System.Reflection.PropertyInfo[properties.Count];
        keys.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// Same set-by-dictionary collection as CollectMethods, applied to public events.
    /// </summary>
    internal static void CollectEvents(System.Type type, System.Collections.Generic.Dictionary<System.Reflection.EventInfo, object> events)
    {
        object value = new object();
        foreach (System.Reflection.EventInfo key in type.GetEvents())
        {
            try
            {
                events.Add(key, value);
            }
            catch (System.ArgumentException)
            {
            }
        }
        foreach (System.Type type1 in type.GetInterfaces())
            CollectEvents(type1, events);
    }

    internal static System.Reflection.EventInfo[] GetAllEvents(System.Type type)
    {
        System.Collections.Generic.Dictionary<System.Reflection.EventInfo, object> events = new System.Collections.Generic.Dictionary<System.Reflection.EventInfo, object>();
        CollectEvents(type, events);
        System.Collections.Generic.Dictionary<System.Reflection.EventInfo, object>.KeyCollection keys = events.Keys;
        System.Reflection.EventInfo[] array = new System.Reflection.EventInfo[events.Count];
        keys.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// Allocates a live handle with a null target. Its stored value is nonzero, unlike a freed
    /// slot, and SetObjectHandleTarget can fill in the target later.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe OpaqueRecord8A* AllocateNullObjectHandle(OpaqueRecord8A* handle)
    {
        *(long*)handle = ((System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt64();
        return handle;
    }

    /// <summary>
    /// Same null-target handle as AllocateNullObjectHandle, stored in an OpaqueRecord8C's first
    /// eight bytes.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe OpaqueRecord8C* AllocateNullHandle(OpaqueRecord8C* handle)
    {
        *(long*)handle = ((System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt64();
        return handle;
    }
}
