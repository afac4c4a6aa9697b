/*
 * Adapts a non-generic collection of COM items to typed IEnumerable<T> iteration. COMEnumerable
 * takes the collection's enumerator once and hands it to every COMEnumerator it creates, so those
 * enumerators share one position. When auto-release is on, each enumerator releases the current
 * item's runtime wrapper before moving on. COMEnumerable.Dispose releases the COM object that sits
 * under the enumerator.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace ZenleZa.Fram.Framework.COM
{
    public sealed class COMEnumerable<TItemType> : IEnumerable<TItemType>, IDisposable where TItemType : class
    {
        private readonly IEnumerator enumerator;
        private readonly bool autoReleseItems;

        public COMEnumerable(IEnumerable collection, bool autoReleseItems = false)
        {
            enumerator = collection.GetEnumerator();
            this.autoReleseItems = autoReleseItems;
        }

        public IEnumerator<TItemType> GetEnumerator()
        {
            return new COMEnumerator<TItemType>(enumerator, autoReleseItems);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new COMEnumerator<TItemType>(enumerator, autoReleseItems);
        }

        public void Dispose()
        {
            // Throws InvalidCastException unless the enumerator is an interop adapter that exposes
            // its underlying COM object.
            Marshal.ReleaseComObject(((ICustomAdapter)enumerator).GetUnderlyingObject());
        }
    }

    public sealed class COMEnumerator<TItemType> : IEnumerator<TItemType> where TItemType : class
    {
        private readonly IEnumerator enumerator;
        private readonly bool autoReleseItem;

        public COMEnumerator(IEnumerator enumerator, bool autoReleseItem)
        {
            this.enumerator = enumerator;
            this.autoReleseItem = autoReleseItem;
        }

        public TItemType Current
        {
            get
            {
                // The explicit cast throws InvalidCastException if the item is not a TItemType.
                return (TItemType)enumerator.Current;
            }
        }

        object IEnumerator.Current
        {
            get { return enumerator.Current; }
        }

        public bool MoveNext()
        {
            // Releases the item just used before advancing, so a caller must not keep it past the
            // next MoveNext.
            if (autoReleseItem && Current != null)
                Marshal.ReleaseComObject(Current);
            return enumerator.MoveNext();
        }

        public void Reset()
        {
            if (autoReleseItem && Current != null)
                Marshal.ReleaseComObject(Current);
            enumerator.Reset();
        }

        public void Dispose()
        {

        }
    }
}
