/*
 * Holds one object and releases its COM wrapper on Dispose. Move and Cast pass ownership to a new
 * holder and leave this one empty.
 */
using System;
using System.Runtime.InteropServices;

namespace ZenleZa.Fram.Framework.COM
{
    public sealed class COMObject<T> : IDisposable
    {
        private T obj;
        public COMObject(T obj)
        {
            Attach(obj);
        }

        public void Dispose()
        {
            if (obj != null)
            {
                // Non-COM values are simply dropped; clearing the field makes a second Dispose do
                // nothing.
                if (Marshal.IsComObject(obj))
                {
                    Marshal.ReleaseComObject(obj);
                }
                obj = default(T);
            }
        }

        public T Object
        {get
            {
                return obj;
            }
        
        }

        /// <summary>
        /// Replaces the held object without releasing the previous one.
        /// </summary>
        public void Attach(T obj)
        {
            this.obj = obj;
        }

        public COMObject<T> Move()
        {
            T co = obj;
            obj = default;
            return new COMObject<T>(co);
        }

        public COMObject<TOther> Cast<TOther>() where TOther : class
        {
            // A null or mismatched object is released and an empty holder is returned. On a match
            // this holder is emptied, so only the new holder releases it.
            if (!(obj is TOther o))
            {
                Dispose();
                return new COMObject<TOther>(default);
            }
            else
            {

                obj = default;
                return new COMObject<TOther>(o);
            }
        }
        
    }

    public static class COMObject
    {
        public static COMObject<T> Create<T>(T obj)
        {
            return new COMObject<T>(obj);
        }
    }
}
