// Stand-in for the C++ library parts that the module's native records are made of: error records that
// own their message text, exception information and pointers, buffers, variants, shared counts and
// blobs that each own one native block (from @new), a char range and a vector of dimensions.
using System;

namespace boost
{
    internal unsafe struct ManagedBuffer
    {
        internal void* block;

        internal struct assigner { internal VariantStorage Base; }
    }

    internal unsafe struct VariantStorage
    {
        internal void* block;
    }

    internal unsafe struct VariantCore
    {
        internal void* block;
    }

    internal struct offset_separator { internal NativeLayouts.SizedBlob24R Base; }

    internal struct exception_ptr { internal xl Base; }
}

namespace boost.detail
{
    /// <summary>
    /// This holds only a use count and one block, which ReleaseSharedCount decrements and frees
    /// without atomics. Boost's sp_counted_base also keeps a weak count, updates both counts
    /// atomically, and disposes through virtual calls.
    /// </summary>
    internal unsafe struct sp_counted_base
    {
        internal int useCount;
        internal void* block;
    }

    internal struct SharedCountRef { internal sp_counted_base Base; }
    internal struct SharedCountBase { internal sp_counted_base Base; }
    internal struct SharedCountLink { internal sp_counted_base Base; }
}

namespace boost.detail.variant
{
    internal struct copy_into { internal VariantStorage Base; }
    internal struct destroyer { internal VariantStorage Base; }
    internal struct assign_storage { internal VariantStorage Base; }
    internal struct VariantHolder { internal VariantCore Base; }
    internal struct VariantValue { internal VariantCore Base; }
}

namespace boost.date_time
{
    internal struct time_duration
    {
        internal long ticks;
    }
}

namespace boost.posix_time
{
    internal struct time_duration { internal date_time.time_duration Base; }
}

namespace boost.gregorian
{
    internal struct bad_weekday { internal NativeLayouts.out_of_range Base; }
    internal struct bad_day_of_year { internal NativeLayouts.out_of_range Base; }
    internal struct bad_day_of_month { internal NativeLayouts.out_of_range Base; }
    internal struct bad_year { internal NativeLayouts.out_of_range Base; }
    internal struct bad_month { internal NativeLayouts.out_of_range Base; }
}

namespace boost.numeric
{
    internal struct negative_overflow { internal NativeLayouts.bad_cast Base; }
    internal struct positive_overflow { internal NativeLayouts.bad_cast Base; }
    internal struct bad_numeric_cast { internal NativeLayouts.bad_cast Base; }
}

namespace boost.exception_detail
{
    internal struct clone_base { }
}

namespace fl.except
{
    internal unsafe struct IException
    {
        internal sbyte* message;
    }
}

namespace NativeLayouts
{
    internal unsafe struct bad_cast
    {
        internal sbyte* message;
    }

    internal unsafe struct out_of_range
    {
        internal sbyte* message;
    }

    internal unsafe struct GuardBuffer
    {
        internal void* block;
    }

    internal unsafe struct ConvBuffer
    {
        internal void* block;
    }

    internal unsafe struct SizedBlob24R
    {
        internal void* block;
    }

    internal unsafe struct MapStorage
    {
        internal void* block;
    }

    internal unsafe struct DimensionVector
    {
        internal int* items;
        internal int count;

        internal static void Add(DimensionVector* vector, int value)
        {
            int* items = (int*)Module1.@new((ulong)(vector->count + 1) * sizeof(int));
            for (int i = 0; i < vector->count; i++)
                items[i] = vector->items[i];
            items[vector->count] = value;
            Module1.delete(vector->items);
            vector->items = items;
            vector->count++;
        }
    }
}

internal unsafe struct xl
{
    internal void* exception;
}

internal unsafe struct wx
{
    internal sbyte* value;
}

internal unsafe struct wy
{
    internal sbyte* value;
}

internal struct wz
{
    internal int value;
}

// Exception information, one slot for each kind.
internal struct ExceptionInfo
{
    internal wx x;
    internal wy y;
    internal wz z;
}

internal struct CloneInfo
{
    internal wx x;
    internal wy y;
    internal wz z;
}

internal struct bof { internal fl.except.IException Base; }
internal struct ExceptRecordSixtyOne { internal fl.except.IException Base; }
internal struct ExceptRecordSixtyThree { internal fl.except.IException Base; }
internal struct ExceptRecordFiftyEight { internal fl.except.IException Base; }
internal struct ExceptRecordSixty { internal fl.except.IException Base; }
internal struct ExceptRecordFiftyNine { internal fl.except.IException Base; }

internal unsafe struct cv
{
    internal sbyte* text;
}

internal unsafe struct mb
{
    internal sbyte* position;
}

internal struct awb { }

internal partial class Module1
{
    internal static unsafe void DestroyBadCast(NativeLayouts.bad_cast* error)
    {
        FreeBlock((void**)&error->message);
    }

    internal static unsafe void DestroyOutOfRange(NativeLayouts.out_of_range* error)
    {
        FreeBlock((void**)&error->message);
    }

    internal static unsafe sbyte* GetMessageText(fl.except.IException* error)
    {
        return error->message;
    }

    /// <summary>
    /// Copies the record into target, with its own copy of the message text.
    /// </summary>
    internal static unsafe fl.except.IException* CopyExceptionRecord(fl.except.IException* target, fl.except.IException* source)
    {
        *target = *source;
        target->message = _strdup(source->message);
        return target;
    }

    internal static unsafe bof* CopyExceptionRecord(bof* target, bof* source)
    {
        return (bof*)CopyExceptionRecord((fl.except.IException*)target, (fl.except.IException*)source);
    }

    internal static unsafe ExceptRecordSixtyOne* CopyExceptionRecord(ExceptRecordSixtyOne* target, ExceptRecordSixtyOne* source)
    {
        return (ExceptRecordSixtyOne*)CopyExceptionRecord((fl.except.IException*)target, (fl.except.IException*)source);
    }

    internal static unsafe ExceptRecordSixtyThree* CopyExceptionRecord(ExceptRecordSixtyThree* target, ExceptRecordSixtyThree* source)
    {
        return (ExceptRecordSixtyThree*)CopyExceptionRecord((fl.except.IException*)target, (fl.except.IException*)source);
    }

    internal static unsafe ExceptRecordFiftyEight* CopyExceptionRecord(ExceptRecordFiftyEight* target, ExceptRecordFiftyEight* source)
    {
        return (ExceptRecordFiftyEight*)CopyExceptionRecord((fl.except.IException*)target, (fl.except.IException*)source);
    }

    internal static unsafe ExceptRecordSixty* CopyExceptionRecord(ExceptRecordSixty* target, ExceptRecordSixty* source)
    {
        return (ExceptRecordSixty*)CopyExceptionRecord((fl.except.IException*)target, (fl.except.IException*)source);
    }

    internal static unsafe ExceptRecordFiftyNine* CopyExceptionRecord(ExceptRecordFiftyNine* target, ExceptRecordFiftyNine* source)
    {
        return (ExceptRecordFiftyNine*)CopyExceptionRecord((fl.except.IException*)target, (fl.except.IException*)source);
    }

    internal static unsafe ExceptionInfo* AddErrorInfo(ExceptionInfo* x, wx* v)
    {
        x->x = *v;
        return x;
    }

    internal static unsafe ExceptionInfo* AddErrorInfo(ExceptionInfo* x, wy* v)
    {
        x->y = *v;
        return x;
    }

    internal static unsafe ExceptionInfo* AddErrorInfo(ExceptionInfo* x, wz* v)
    {
        x->z = *v;
        return x;
    }

    internal static unsafe CloneInfo* AddErrorInfo(CloneInfo* x, wx* v)
    {
        x->x = *v;
        return x;
    }

    internal static unsafe CloneInfo* AddErrorInfo(CloneInfo* x, wy* v)
    {
        x->y = *v;
        return x;
    }

    internal static unsafe CloneInfo* AddErrorInfo(CloneInfo* x, wz* v)
    {
        x->z = *v;
        return x;
    }

    /// <summary>
    /// This copies the pointer bit for bit and takes no share of ownership. Copies of
    /// boost::exception_ptr instead share ownership of the held exception through a reference
    /// count.
    /// </summary>
    internal static unsafe void CopyExceptionPtr(xl* target, xl* source)
    {
        *target = *source;
    }

    /// <summary>
    /// Drops one use, and frees the owned block when none is left.
    /// </summary>
    internal static unsafe void ReleaseSharedCount(boost.detail.sp_counted_base* count)
    {
        if (--count->useCount == 0)
            FreeBlock(&count->block);
    }

    internal static unsafe void DestroyVariantStorage(boost.VariantStorage* storage)
    {
        FreeBlock(&storage->block);
    }

    internal static unsafe void InitVariantStorage(boost.VariantStorage* storage)
    {
        storage->block = null;
    }

    internal static unsafe void DestroyVariantCore(boost.VariantCore* core)
    {
        FreeBlock(&core->block);
    }

    internal static unsafe void DestroyManagedBuffer(boost.ManagedBuffer* buffer)
    {
        FreeBlock(&buffer->block);
    }

    internal static unsafe void DestroyGuardBuffer(NativeLayouts.GuardBuffer* buffer)
    {
        FreeBlock(&buffer->block);
    }

    internal static unsafe void DestroyConvBuffer(NativeLayouts.ConvBuffer* buffer)
    {
        FreeBlock(&buffer->block);
    }

    internal static unsafe void DestroySizedBlob(NativeLayouts.SizedBlob24R* blob)
    {
        FreeBlock(&blob->block);
    }

    internal static unsafe void DestroyMap(NativeLayouts.MapStorage* map)
    {
        FreeBlock(&map->block);
    }

    internal static unsafe void CopyDuration(boost.date_time.time_duration* target, boost.date_time.time_duration* source)
    {
        target->ticks = source->ticks;
    }

    /// <summary>
    /// Gives t its own copy of the chars from b up to e, in place of what it held.
    /// </summary>
    internal static unsafe void AssignCharRange(cv* t, mb b, mb e)
    {
        long length = e.position - b.position;
        sbyte* text = (sbyte*)@new((ulong)length + 1);
        Buffer.MemoryCopy(b.position, text, length, length);
        text[length] = 0;
        delete(t->text);
        t->text = text;
    }
}
