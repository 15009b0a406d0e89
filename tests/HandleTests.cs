/*
 * Checks the GCHandle slots that Module1 keeps in native records, the table that finds an object's
 * adapter, and the queue of user events that are fired by id. A record's handle is in its first
 * eight bytes, so the tests read those bytes as a long and expect zero once the record is
 * released.
 */
using System;
using Xunit;

public unsafe class HandleTests
{
    public class Source
    {
        public event EventHandler Fired;
    }

    public class DerivedSource : Source
    {
    }

    [Fact]
    public void HandleSlotsRoundTripAndRelease()
    {
        object target = new object();
        dotnetcli.NETTypeObject source = new dotnetcli.NETTypeObject();
        dotnetcli.NETTypeObject copy = new dotnetcli.NETTypeObject();
        Module1.AllocateTypeObjectHandle(&source, target);
        // The copy gets a slot of its own over the same object, so releasing the copy below leaves
        // the source's slot working.
        Module1.CopyObjectToTarget(&source, &copy);
        Assert.Same(target, Module1.GetObjectFromTypeObject(&copy));
        Module1.ReleaseTypeObject(&copy);
        Assert.Equal(0L, *(long*)&copy);
        Assert.Same(target, Module1.GetObjectFromTypeObject(&source));

        dotnetcli.NETEqMethod method = new dotnetcli.NETEqMethod();
        // The eq-method record is passed as the opaque record type that AllocateMethodInfoHandle
        // takes.
        Module1.AllocateMethodInfoHandle((OpaqueRecord8E*)&method, typeof(object).GetMethod("ToString"));
        Assert.Equal("ToString", Module1.GetMethodInfo((OpaqueRecord8E*)&method).Name);
        Module1.DestroyEqMethod(&method);
        Assert.Equal(0L, *(long*)&method);
    }

    [Fact]
    public void MemberRecordReleasesFreeTheirHandle()
    {
        dotnetcli.NETInterfaceImplPrivateCtor constructor = new dotnetcli.NETInterfaceImplPrivateCtor();
        Module1.AllocConstructorHandle((OpaqueRecord8B*)&constructor, typeof(object).GetConstructor(Type.EmptyTypes));
        Module1.ProcessConstructor(&constructor);
        dotnetcli.NETValueObjectProperty property = new dotnetcli.NETValueObjectProperty();
        Module1.AllocatePropertyInfoHandle((OpaqueRecord8F*)&property, typeof(string).GetProperty("Length"));
        Module1.ReleaseValueObjectProperty(&property);
        dotnetcli.NETDelegateConstructor delegateConstructor = new dotnetcli.NETDelegateConstructor();
        Module1.AllocTypeHandle((OpaqueRecord8H*)&delegateConstructor, typeof(Action));
        Module1.DestroyDelegateConstructor(&delegateConstructor);
        // Each of the three releases leaves its record's handle slot at zero.
        Assert.Equal(new[] { 0L, 0L, 0L }, new[] { *(long*)&constructor, *(long*)&property, *(long*)&delegateConstructor });
    }

    [Fact]
    public void FreedSlotReadsZeroAndASecondFreeThrows()
    {
        OpaqueRecord8A* slot = stackalloc OpaqueRecord8A[1];
        Module1.AllocateObjectHandle(slot, "text");
        Module1.FreeObjectHandle(slot);
        Assert.Equal(0L, slot->handle);
        // After the first free the slot reads zero, so a second free throws
        // InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => Module1.FreeObjectHandle(slot));
    }

    [Fact]
    public void SameObjectFindsItsAdapterUntilReleased()
    {
        object obj = new object();
        mcos.COSInterface cosi = new mcos.COSInterface();
        dotnetcli.NETTypeObject typeObject = new dotnetcli.NETTypeObject();
        Module1.InitializeTypeObjectWithInterface(&typeObject, obj, &cosi);
        dotnetcli.NETObjectAdapter adapter = Module1.FindObjectAdapter(obj);
        Assert.True(adapter.cosi == &cosi);
        // An object that already has an adapter gets that same adapter back, not a new one.
        Assert.Same(adapter, Module1.GetOrCreateObjectAdapter(obj, null));
        // A different object of the same class has no adapter.
        Assert.Null(Module1.FindObjectAdapter(new object()));
        // Releasing the type object removes the object's entry, so the lookup afterwards finds
        // nothing.
        Module1.ReleaseObjectData(&typeObject);
        Assert.Null(Module1.FindObjectAdapter(obj));
    }

    [Fact]
    public void QueuedUserEventReachesItsHandlerOnce()
    {
        DerivedSource source = new DerivedSource();
        int calls = 0;
        object sender = null;
        // The event is declared on Source but raised through a DerivedSource, so the lookup by
        // name has to reach the base class's event.
        source.Fired += (s, e) => { calls++; sender = s; };
        Module1.AddUserEventData(41, new dotnetcli.NETUserEventData(source, "Fired", EventArgs.Empty));
        Module1.FireUserEvent(41);
        // Firing runs the queued event and removes its entry. The second fire of 41, and the fire
        // of 42, which was never queued, call no handler.
        Module1.FireUserEvent(41);
        Module1.FireUserEvent(42);
        Assert.Equal(1, calls);
        Assert.Same(source, sender);
        Assert.Null(Module1.GetUserEventData(41));
    }

    [Fact]
    public void HandlerExceptionStopsAtFireUserEvent()
    {
        Source source = new Source();
        // The handler's exception must not escape FireUserEvent, or the test fails; the entry is
        // removed all the same.
        source.Fired += (s, e) => { throw new InvalidOperationException(); };
        Module1.AddUserEventData(43, new dotnetcli.NETUserEventData(source, "Fired", EventArgs.Empty));
        Module1.FireUserEvent(43);
        Assert.Null(Module1.GetUserEventData(43));
    }
}
