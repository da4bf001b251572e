// Stand-in for Unity's message dispatch: a script's own methods (public or not, inherited too) found by name
// through reflection, the most derived one first, taking no parameter or one. An exception thrown by a message
// is logged (as Unity's console does) and does not reach the caller.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo found;
            if (cache.TryGetValue((type, name), out found))
                return found;
            for (Type t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1)
                        continue;
                    if (found == null || m.GetParameters().Length < found.GetParameters().Length)
                        found = m;
                }
                if (found != null)
                    break;
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(Type type, string name)
        {
            return Find(type, name) != null;
        }

        // Calls the message; returns what it returned (null when missing or on an exception).
        internal static object Send(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
                return null;
            try
            {
                object[] args = null;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                    args = new[] { Convert(arg, ps[0].ParameterType) };
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // A message's argument as the parameter's type: numbers, bools and enum names from strings (the host
        // sends text), the default value for a missing value-type argument.
        static object Convert(object v, Type pt)
        {
            if (v == null)
                return pt.IsValueType ? Activator.CreateInstance(pt) : null;
            if (pt.IsInstanceOfType(v))
                return v;
            if (pt.IsEnum && v is string s)
                return Enum.Parse(pt, s);
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(pt))
                return System.Convert.ChangeType(v, pt, System.Globalization.CultureInfo.InvariantCulture);
            return v;
        }

        internal static object Call(MonoBehaviour target, string name, object arg)
        {
            if (Find(target.GetType(), name) == null)
                return null;
            return Send(target, name, arg);
        }
    }
}
