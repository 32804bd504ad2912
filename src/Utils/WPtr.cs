/*
 * Typed weak reference: Obj casts Target to T, and Cast wraps the same object again as a subtype.
 */
using System;

namespace Utils
{
    public class WPtr<T> : WeakReference
    {
        public WPtr(T obj) : base(obj) { }
        public T Obj { get { return (T)Target; } }

        public WPtr<NT> Cast<NT>() where NT : T
        {
            return new WPtr<NT>((NT)(object)Obj);
        }
    }
}
