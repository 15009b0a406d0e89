// Stand-in for the host's arrays: a class id, rows, columns, the elements and a scope, made and
// destroyed here. A cell owns its element arrays. A function handle holds a callback over host
// arrays, which the host (a test or the example) supplies and CallFunction runs.
using System;
using System.Runtime.InteropServices;

internal enum mxClassID
{
    mxCELL_CLASS,
    mxLOGICAL_CLASS,
    mxCHAR_CLASS,
    mxDOUBLE_CLASS,
    mxSINGLE_CLASS,
    mxINT8_CLASS,
    mxUINT8_CLASS,
    mxINT16_CLASS,
    mxUINT16_CLASS,
    mxINT32_CLASS,
    mxUINT32_CLASS,
    mxINT64_CLASS,
    mxUINT64_CLASS,
    mxFUNCTION_CLASS
}

internal enum mxVariableScope { Local = 1 }

internal unsafe delegate mxArray_tag* HostFunction(mxArray_tag*[] args);

internal unsafe struct mxArray_tag
{
    internal mxClassID classId;
    internal int rows;
    internal int columns;
    // The elements, column after column: numbers as their .NET primitive, logicals as one byte, chars
    // as UTF-16, a cell's element arrays as pointers, a function handle's callback as a GCHandle.
    internal void* data;
    internal mxVariableScope scope;

    internal static int ElementSize(mxClassID classId)
    {
        switch (classId)
        {
            case mxClassID.mxLOGICAL_CLASS:
            case mxClassID.mxINT8_CLASS:
            case mxClassID.mxUINT8_CLASS:
                return 1;
            case mxClassID.mxCHAR_CLASS:
            case mxClassID.mxINT16_CLASS:
            case mxClassID.mxUINT16_CLASS:
                return 2;
            case mxClassID.mxSINGLE_CLASS:
            case mxClassID.mxINT32_CLASS:
            case mxClassID.mxUINT32_CLASS:
                return 4;
            default:
                return 8;
        }
    }

    /// <summary>
    /// A new array of rows by columns elements, all zero (a cell's all null).
    /// </summary>
    internal static mxArray_tag* Create(mxClassID classId, int rows, int columns)
    {
        mxArray_tag* array = (mxArray_tag*)Marshal.AllocHGlobal(sizeof(mxArray_tag));
        int size = rows * columns * ElementSize(classId);
        *array = new mxArray_tag { classId = classId, rows = rows, columns = columns, data = (void*)Marshal.AllocHGlobal(Math.Max(size, 1)) };
        for (int i = 0; i < size; i++)
            ((byte*)array->data)[i] = 0;
        return array;
    }

    internal static void Destroy(mxArray_tag* array)
    {
        if (array->classId == mxClassID.mxCELL_CLASS)
        {
            for (int i = 0; i < array->rows * array->columns; i++)
            {
                if (((mxArray_tag**)array->data)[i] != null)
                    Destroy(((mxArray_tag**)array->data)[i]);
            }
        }
        else if (array->classId == mxClassID.mxFUNCTION_CLASS)
            GCHandle.FromIntPtr(*(IntPtr*)array->data).Free();
        Marshal.FreeHGlobal((IntPtr)array->data);
        Marshal.FreeHGlobal((IntPtr)array);
    }

    internal static mxArray_tag* CreateFunctionHandle(HostFunction function)
    {
        mxArray_tag* handle = Create(mxClassID.mxFUNCTION_CLASS, 1, 1);
        *(IntPtr*)handle->data = GCHandle.ToIntPtr(GCHandle.Alloc(function));
        return handle;
    }

    /// <summary>
    /// Runs the function handle's callback on the arguments and returns its answer, null for none.
    /// </summary>
    internal static mxArray_tag* CallFunction(mxArray_tag* handle, mxArray_tag*[] args)
    {
        if (handle->classId != mxClassID.mxFUNCTION_CLASS)
            throw new ArgumentException("The host array is not a function handle.");
        return ((HostFunction)GCHandle.FromIntPtr(*(IntPtr*)handle->data).Target)(args);
    }
}

internal unsafe struct Mprotected_mxArray
{
    internal mxArray_tag* array;
}

internal partial class Module1
{
    internal static unsafe void SetScope(mxArray_tag* array, mxVariableScope scope)
    {
        array->scope = scope;
    }

    /// <summary>
    /// Destroys the array that the wrapper holds and clears it.
    /// </summary>
    internal static unsafe void DestroyProtectedArray(Mprotected_mxArray* array)
    {
        if (array->array != null)
            mxArray_tag.Destroy(array->array);
        array->array = null;
    }
}
