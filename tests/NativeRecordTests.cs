/*
 * Checks the module's native record helpers: copying, assigning and destroying message ids,
 * cloning exception records, releasing shared counts and buffers, and the character classes. Text
 * and other blocks come from Module1.@new, so Module1.blocksInUse counts them and each free shows
 * up as a drop in that count.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

public unsafe class NativeRecordTests
{
    static sbyte* Text(string text)
    {
        // The trailing \0 makes the block a C string, so new string(sbyte*) and the module's copy
        // calls can find where it ends.
        byte[] bytes = Encoding.ASCII.GetBytes(text + "\0");
        sbyte* block = (sbyte*)Module1.@new((ulong)bytes.Length);
        Marshal.Copy(bytes, 0, (IntPtr)block, bytes.Length);
        return block;
    }

    [Fact]
    public void MessageIdCopyKeepsItsKeyAndDestroyReleasesIt()
    {
        MATLAB.NET.EMPTYOBJECT source = new MATLAB.NET.EMPTYOBJECT();
        source.Base.key = Text("empty");
        MATLAB.NET.EMPTYOBJECT target = new MATLAB.NET.EMPTYOBJECT();
        Module1.AssignEmptyObject(&target, &source);
        // The target gets its own block with the same text, not the source's pointer.
        Assert.True(target.Base.key != source.Base.key);
        Assert.Equal("empty", new string(target.Base.key));
        int blocks = Module1.blocksInUse;
        Module1.DestroyEmptyObject(&target);
        Assert.True(target.Base.key == null);
        // Destroying frees only the target's key: one block fewer, and the source's key is
        // untouched.
        Assert.Equal(blocks - 1, Module1.blocksInUse);
        Assert.Equal("empty", new string(source.Base.key));
        target.Base.key = Text("NET:old-key");
        blocks = Module1.blocksInUse;
        Module1.AssignEmptyObject(&target, &source);
        // Assigning over a key that is already held makes one copy and frees the old key, so the
        // block count is unchanged.
        Assert.Equal(blocks, Module1.blocksInUse);
        // Assigning a record to itself copies before freeing, so the key still reads the same
        // text.
        Module1.AssignEmptyObject(&target, &target);
        Assert.Equal("empty", new string(target.Base.key));
    }

    [Fact]
    public void CloneExceptionMakesASeparateRecord()
    {
        bof original = new bof();
        original.Base.message = Text("failed");
        bof* clone = (bof*)Module1.CloneException(&original);
        // The clone is a new record with its own message block.
        Assert.True(clone != &original && clone->Base.message != original.Base.message);
        Assert.Equal("failed", new string(Module1.GetWhatMessage(clone)));
    }

    [Fact]
    public void CloneExceptionFreesItsBlockWhenTheCopyThrows()
    {
        ExceptRecordSixty* broken = stackalloc ExceptRecordSixty[1];
        // This message pointer cannot be read, so copying it inside CloneException throws.
        broken->Base.message = (sbyte*)8;
        int blocks = Module1.blocksInUse;
        Assert.Throws<NullReferenceException>(() => Module1.CloneException(broken));
        // The count is unchanged, so the block allocated for the clone was freed before the
        // exception left the call.
        Assert.Equal(blocks, Module1.blocksInUse);
    }

    [Fact]
    public void ExceptionInfoGoesToItsOwnSlot()
    {
        ExceptionInfo info = new ExceptionInfo();
        wx function = new wx { value = Text("Run") };
        wz line = new wz { value = 12 };
        // AttachExceptionInfo returns the record it was given. Each piece of info goes to its own
        // slot, and y stays null.
        Assert.True(Module1.AttachExceptionInfo(&info, &function) == &info);
        Module1.AttachExceptionInfo(&info, &line);
        Assert.True(info.x.value == function.value && info.y.value == null);
        Assert.Equal(12, info.z.value);
    }

    [Fact]
    public void SharedCountReleasedToZeroFreesItsBlock()
    {
        boost.detail.SharedCountRef count = new boost.detail.SharedCountRef();
        count.Base.useCount = 2;
        count.Base.block = Module1.@new(16);
        // With useCount at 2, the first release keeps the block. The second release brings the
        // count to zero and frees the block.
        Module1.ReleaseSharedHandle(&count);
        Assert.True(count.Base.block != null);
        int blocks = Module1.blocksInUse;
        Module1.ReleaseSharedHandle(&count);
        Assert.True(count.Base.block == null);
        Assert.Equal(blocks - 1, Module1.blocksInUse);
    }

    [Fact]
    public void DeleteKeepsTheStorageUnlessBitZeroIsSet()
    {
        boost.ManagedBuffer* buffer = (boost.ManagedBuffer*)Module1.@new((ulong)sizeof(boost.ManagedBuffer));
        buffer->block = Module1.@new(16);
        int blocks = Module1.blocksInUse;
        // With bit zero clear, deleting frees only the inner block and returns the buffer, whose
        // storage is kept.
        Assert.True(Module1.DeleteManagedBuffer(buffer, 0) == buffer);
        Assert.True(buffer->block == null);
        Assert.Equal(blocks - 1, Module1.blocksInUse);
        // With bit zero set, the buffer's own storage is freed as well, so there are two blocks
        // fewer in all.
        Module1.DeleteManagedBuffer(buffer, 1);
        Assert.Equal(blocks - 2, Module1.blocksInUse);
    }

    [Fact]
    public void CharacterClasses()
    {
        // A space counts as whitespace and a comma as punctuation; a letter is neither.
        Assert.True(Module1.IsWhiteSpaceChar((sbyte)' '));
        Assert.False(Module1.IsWhiteSpaceChar((sbyte)','));
        Assert.False(Module1.IsWhiteSpaceCharacter((sbyte)'a'));
        Assert.True(Module1.IsPunctuationChar((sbyte)','));
        Assert.False(Module1.IsPunctuationChar((sbyte)' '));
        Assert.False(Module1.IsPunctuationCharacter((sbyte)'a'));
    }
}
