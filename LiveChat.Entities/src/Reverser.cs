/*
 * Orders objects by one named public instance property: Compare reads that property from both
 * items through reflection and, for DESC, swaps the two values before a case-insensitive
 * comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LiveChat.Entities
{
    public class Reverser<T> : IComparer<T>
    {
        Type type;
        ReverserInfo info;
        public Reverser(Type type, string name, ReverserInfo.Direction direction)
        {
            this.type = type;
            info.name = name;
            // ASC leaves direction at the struct default, which is ASC as the enum's first member.
            if (direction != ReverserInfo.Direction.ASC)
                info.direction = direction;
        }
        public Reverser(string className, string name, ReverserInfo.Direction direction)
        {
            try
            {
                // Passing true makes an unknown class name throw; the catch rethrows only its
                // message.
                type = Type.GetType(className, true);
                info.name = name;
                info.direction = direction;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Reverser(T t, string name, ReverserInfo.Direction direction)
        {
            // t must be non-null; its runtime type supplies the property.
            type = t.GetType();
            info.name = name;
            info.direction = direction;
        }

        #region IComparer Members

        int IComparer<T>.Compare(T t1, T t2)
        {
            object x = type.InvokeMember(info.name, System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, t1, null);
            object y = type.InvokeMember(info.name, System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, t2, null);
            // Example, DESC on "a" and "B": swapped, Compare("B","a") is positive, so "B" sorts
            // first.
            if (info.direction != ReverserInfo.Direction.ASC)
                Swap(ref x, ref y);
            return new CaseInsensitiveComparer().Compare(x, y);
        }

        #endregion

        private void Swap(ref object x, ref object y)
        {
            object _x = null;
            _x = x;
            x = y;
            y = _x;
        }
    }
}
