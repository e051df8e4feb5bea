// Stand-in for Unity's Android bridge (AndroidJNI, AndroidJavaClass, AndroidJavaProxy): a small bridge that
// finds the Java-class stand-ins (assembly AndroidJava, namespace = the Java package) by their JNI name and
// calls their methods by name and JNI signature. Handles are numbers in a table, as JNI references are.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    [StructLayout(LayoutKind.Explicit)]
    public struct jvalue
    {
        [FieldOffset(0)] public bool z;
        [FieldOffset(0)] public byte b;
        [FieldOffset(0)] public char c;
        [FieldOffset(0)] public short s;
        [FieldOffset(0)] public int i;
        [FieldOffset(0)] public long j;
        [FieldOffset(0)] public float f;
        [FieldOffset(0)] public double d;
        [FieldOffset(0)] public IntPtr l;
    }

    public static class AndroidJNI
    {
        class JMethod { public Type type; public string name; public string[] args; public string ret; }

        static readonly Dictionary<long, object> s_refs = new Dictionary<long, object>();
        static readonly Dictionary<long, JMethod> s_methods = new Dictionary<long, JMethod>();
        static long s_next = 1;

        internal static IntPtr NewRef(object o)
        {
            if (o == null) return IntPtr.Zero;
            lock (s_refs) { long h = s_next++; s_refs[h] = o; return new IntPtr(h); }
        }
        internal static object Deref(IntPtr p) { lock (s_refs) { s_refs.TryGetValue(p.ToInt64(), out object o); return o; } }

        internal static Type FindJavaType(string jniName)
        {
            string name = jniName.Replace('/', '.');
            return Host.FindType(name) ?? Type.GetType(name + ", AndroidJava", false);
        }

        public static int AttachCurrentThread() { return 0; }
        public static IntPtr FindClass(string name) { Type t = FindJavaType(name); return t == null ? IntPtr.Zero : NewRef(t); }
        public static IntPtr NewStringUTF(string s) { return NewRef(s); }
        public static IntPtr NewGlobalRef(IntPtr obj) { return NewRef(Deref(obj)); }
        /// <summary>Deleting null does nothing; deleting what is not a live reference (a method id, a
        /// reference deleted already) is a JNI error, as on the device.</summary>
        public static void DeleteLocalRef(IntPtr obj)
        {
            lock (s_refs)
                if (obj != IntPtr.Zero && !s_refs.Remove(obj.ToInt64())) throw new InvalidOperationException("JNI: " + obj + " is not a reference");
        }
        public static void DeleteGlobalRef(IntPtr obj) { DeleteLocalRef(obj); }

        /// <summary>Splits "(Ljava/lang/String;I)V" into its argument codes and its return code.</summary>
        static string[] Codes(string sig, out string ret)
        {
            List<string> args = new List<string>();
            int i = 1;
            while (sig[i] != ')')
            {
                int start = i;
                while (sig[i] == '[') i++;
                if (sig[i] == 'L') i = sig.IndexOf(';', i);
                args.Add(sig.Substring(start, i - start + 1));
                i++;
            }
            ret = sig.Substring(i + 1);
            return args.ToArray();
        }

        static IntPtr MethodID(IntPtr clazz, string name, string sig, bool isStatic)
        {
            Type t = Deref(clazz) as Type;
            if (t == null) return IntPtr.Zero;
            string[] args = Codes(sig, out string ret);
            // Matched by name and argument count only: the signature's types are parsed but not
            // checked, unlike JNI.
            bool found = name == "<init>"
                ? t.GetConstructors().Any(c => c.GetParameters().Length == args.Length)
                : t.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                    .Any(m => m.Name == name && m.GetParameters().Length == args.Length);
            if (!found) return IntPtr.Zero;
            lock (s_refs)
            {
                long h = s_next++;
                s_methods[h] = new JMethod { type = t, name = name, args = args, ret = ret };
                return new IntPtr(h);
            }
        }
        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { return MethodID(clazz, name, sig, false); }
        public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return MethodID(clazz, name, sig, true); }

        static object Arg(string code, jvalue v)
        {
            switch (code)
            {
                case "Z": return v.z;
                case "B": return (sbyte)v.b;
                case "C": return v.c;
                case "S": return v.s;
                case "I": return v.i;
                case "J": return v.j;
                case "F": return v.f;
                case "D": return v.d;
                default: return Deref(v.l);
            }
        }

        static object Invoke(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            JMethod m;
            lock (s_refs) s_methods.TryGetValue(methodID.ToInt64(), out m);
            if (m == null) throw new InvalidOperationException("JNI: unknown method id " + methodID);
            object[] values = m.args.Select((code, i) => Arg(code, args[i])).ToArray();
            if (m.name == "<init>") return Activator.CreateInstance(m.type, values);
            object target = Deref(obj);
            MethodInfo declared = m.type.GetMethods().First(x => x.Name == m.name && x.GetParameters().Length == values.Length);
            if (!declared.IsStatic && target == null) throw new NullReferenceException("JNI: " + m.name + " called on a null object");
            bool isStatic = declared.IsStatic;
            MethodInfo mi = m.type.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                .First(x => x.Name == m.name && x.GetParameters().Length == values.Length);
            if (!isStatic && !m.type.IsInstanceOfType(target)) throw new InvalidOperationException("JNI: object is not a " + m.type.Name);
            return mi.Invoke(isStatic ? null : target, values);
        }

        /// <summary>
        /// The clazz argument is ignored here, and the class comes from the method id, while JNI
        /// builds an object of clazz.
        /// </summary>
        public static IntPtr NewObject(IntPtr clazz, IntPtr methodID, jvalue[] args) { return NewRef(Invoke(IntPtr.Zero, methodID, args)); }
        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { Invoke(obj, methodID, args); }
        public static int CallIntMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return Convert.ToInt32(Invoke(obj, methodID, args)); }
        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return (string)Invoke(obj, methodID, args); }
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return NewRef(Invoke(obj, methodID, args)); }
        public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { Invoke(clazz, methodID, args); }
        /// <summary>
        /// A zero method id gives false here instead of making a call; JNI requires a valid id.
        /// </summary>
        public static bool CallStaticBooleanMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { return methodID != IntPtr.Zero && (bool)Invoke(clazz, methodID, args); }
    }

    /// <summary>A Java class reached by its dotted name, with its static methods called by name.</summary>
    public class AndroidJavaClass : IDisposable
    {
        readonly Type m_type;
        public AndroidJavaClass(string className)
        {
            m_type = AndroidJNI.FindJavaType(className);
            // Unity raises an AndroidJavaException for a missing class; this stub throws a plain
            // System.Exception carrying the Java message.
            if (m_type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)m_type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
        }
        public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }
        /// <summary>
        /// Does nothing here; Unity's Dispose releases the Java class reference.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>A C# object handed to Java as an implementation of a Java interface; Java's calls come
    /// back through Invoke to the C# method of the same name.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public virtual object Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) throw new Exception("No such proxy method: " + javaInterface + "." + methodName);
            return m.Invoke(this, args);
        }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr CreateJavaProxy(AndroidJavaProxy proxy) { return AndroidJNI.NewRef(proxy); }
    }
}
