// Stand-in for Panda BT: parses Panda's text form and ticks the tree over [Task] methods each Update.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Panda
{
    /// <summary>
    /// Only methods can carry this attribute here, while Panda also accepts bool fields and
    /// properties as tasks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TaskAttribute : Attribute
    {
    }

    public class Task
    {
        public static Task current;
        /// <summary>
        /// Always false here, while Panda reports true while the task is shown in the Inspector.
        /// </summary>
        public static bool isInspected { get { return false; } }
        public string debugInfo = "";
        internal int status;
        internal bool started;
        public bool isStarting { get { return !started; } }
        public void Succeed() { status = Node.S; }
        public void Fail() { status = Node.F; }
    }

    public class PandaBehaviour : MonoBehaviour
    {
        public string script;
        static readonly ConditionalWeakTable<PandaBehaviour, Node> roots = new ConditionalWeakTable<PandaBehaviour, Node>();

        public void Reset() { roots.Remove(this); }

        void Update()
        {
            if (!roots.TryGetValue(this, out Node root))
            {
                root = Node.Build(Def.Parse(script)["Root"], gameObject.GetComponents<MonoBehaviour>());
                roots.AddOrUpdate(this, root);
            }
            root.Tick(); // a finished root resets itself and restarts on the next tick
        }
    }

    class Def
    {
        internal string name;
        internal object[] args;
        internal List<Def> kids = new List<Def>();
        internal Dictionary<string, Def> trees;
        static readonly Dictionary<string, Dictionary<string, Def>> cache = new Dictionary<string, Dictionary<string, Def>>();
        static readonly Regex token = new Regex(@"(\w+)\s*(?:\(([^)]*)\))?");

        internal static Dictionary<string, Def> Parse(string text)
        {
            if (cache.TryGetValue(text, out var trees)) return trees;
            trees = new Dictionary<string, Def>();
            var stack = new List<(int, Def)>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Split("//")[0];
                int tabs = 0, spaces = 0;
                foreach (char c in line)
                {
                    if (c == '\t') tabs++;
                    else if (c == ' ') spaces++;
                    else break;
                }
                int depth = tabs + spaces / 4;
                List<Def> nodes = token.Matches(line).Select(m => new Def
                {
                    name = m.Groups[1].Value, trees = trees,
                    args = m.Groups[2].Success ? m.Groups[2].Value.Split(',').Where(a => a.Trim() != "").Select(Arg).ToArray() : new object[0]
                }).ToList();
                if (nodes.Count == 0) continue;
                while (stack.Count > 0 && stack[^1].Item1 >= depth) stack.RemoveAt(stack.Count - 1);
                if (stack.Count == 0) trees[(string)nodes[0].args[0]] = nodes[0];
                else stack[^1].Item2.kids.Add(nodes[0]);
                stack.Add((depth, nodes[0]));
                // Nodes on the same line are children of the first, or of a childless not/repeat before them.
                for (int i = 1; i < nodes.Count; i++)
                {
                    Def p = (nodes[i - 1].name == "not" || nodes[i - 1].name == "repeat") && nodes[i - 1].kids.Count == 0 ? nodes[i - 1] : nodes[0];
                    p.kids.Add(nodes[i]);
                }
            }
            cache[text] = trees;
            return trees;
        }

        static object Arg(string a)
        {
            a = a.Trim();
            // Only quoted strings and numbers are read, so a true or false argument throws here,
            // though Panda accepts bool parameters.
            return a.StartsWith("\"") ? a.Trim('"') : float.Parse(a, CultureInfo.InvariantCulture);
        }
    }

    class Node
    {
        internal const int R = 0, S = 1, F = 2;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        /// <summary>
        /// Panda's parallel, race, random and mute are missing, so a script that uses them is
        /// looked up as a [Task] and fails to build.
        /// </summary>
        static readonly string[] composites = { "sequence", "fallback", "while", "not", "repeat" };
        string kind;
        Node[] kids;
        int i;
        MethodInfo method;
        object obj;
        object[] args;
        Task task;

        internal static Node Build(Def d, MonoBehaviour[] components)
        {
            if (d.name == "tree" && d.kids.Count == 0) d = d.trees[(string)d.args[0]];
            if (d.name == "tree") return Build(d.kids[0], components);
            Node n = new Node { kind = d.name, kids = d.kids.Select(k => Build(k, components)).ToArray() };
            if (composites.Contains(d.name)) return n;
            foreach (MonoBehaviour c in components)
            {
                if (!Tasks(c.GetType()).TryGetValue(d.name, out n.method)) continue;
                ParameterInfo[] ps = n.method.GetParameters();
                n.args = ps.Select((p, k) => k < d.args.Length ? Convert.ChangeType(d.args[k], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
                n.obj = c;
                n.task = new Task();
                return n;
            }
            throw new Exception("Panda: no [Task] " + d.name + " on " + components[0].gameObject.name);
        }

        static Dictionary<string, MethodInfo> Tasks(Type type)
        {
            if (methods.TryGetValue(type, out var found)) return found;
            found = new Dictionary<string, MethodInfo>();
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.IsDefined(typeof(TaskAttribute))) found.TryAdd(m.Name, m);
                }
            }
            return methods[type] = found;
        }

        internal int Tick()
        {
            int s = Run();
            if (s != R) Reset();
            return s;
        }

        void Reset()
        {
            i = 0;
            if (task != null) { task.status = R; task.started = false; }
            foreach (Node k in kids) k.Reset();
        }

        int Run()
        {
            switch (kind)
            {
                case "sequence":
                case "fallback":
                    int stop = kind == "sequence" ? F : S;
                    for (; i < kids.Length; i++)
                    {
                        int s = kids[i].Tick();
                        if (s != 3 - stop) return s;
                    }
                    return 3 - stop;
                case "not":
                    int r = kids[0].Tick();
                    return r == R ? R : 3 - r;
                case "repeat":
                    // Any count argument is ignored: repeat runs until its child fails, while
                    // Panda's repeat(n) stops after n runs.
                    return kids[0].Tick() == F ? F : R;
                case "while":
                    return kids[0].Tick() == F ? F : kids[1].Tick();
            }
            Task.current = task;
            object result = method.Invoke(obj, BindingFlags.DoNotWrapExceptions, null, args, null);
            task.started = true;
            if (result is bool b) return b ? S : F;
            return task.status;
        }
    }
}
