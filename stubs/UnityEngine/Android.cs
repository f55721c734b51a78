// Stand-in for Unity's Android Java bridge: keeps the calls and prints the intent that is shared.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public readonly string className;
        public readonly object[] args;
        public readonly List<(string method, object[] args)> calls = new List<(string, object[])>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        // Object results are new objects holding the call's arguments (a parsed uri, a chooser
        // holding its intent); calls on an object return the object itself, as Intent's setters do.
        public T Call<T>(string method, params object[] args)
        {
            Call(method, args);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)this : default;
        }

        public void Call(string method, params object[] args)
        {
            calls.Add((method, args));
            if (method != "startActivity" || !(args[0] is AndroidJavaObject chooser)) return;
            AndroidJavaObject intent = chooser.args.Length > 0 && chooser.args[0] is AndroidJavaObject i ? i : chooser;
            Console.WriteLine("[android] share intent: text=\"" + intent.Extra("android.intent.extra.TEXT") + "\" file=" + intent.Extra("android.intent.extra.STREAM"));
        }

        string Extra(string key)
        {
            object value = null;
            foreach (var c in calls) if (c.method == "putExtra" && Equals(c.args[0], key)) value = c.args[1];
            return value is AndroidJavaObject o ? o.args[0] + "" : value + "";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string field)
        {
            calls.Add(("GetStatic", new object[] { field }));
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + field);
            // Strings come from the field name alone: ACTION_SEND gives android.intent.action.SEND
            // as Android defines it, but other fields give className.field rather than their Java
            // values.
            string value = field.StartsWith("ACTION_") ? "android.intent.action." + field.Substring(7)
                : field.StartsWith("EXTRA_") ? "android.intent.extra." + field.Substring(6) : className + "." + field;
            return (T)(object)value;
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            calls.Add((method, args));
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className, args) : default;
        }
    }
}
