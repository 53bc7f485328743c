// Stand-in for Behavior Designer: a BehaviorTree component that loads its tree from a JSON file under
// Resources (TreeFile) and ticks it every Update. Composites: Sequence and Selector; leaves are task
// classes by name; shared variables are bound by name to the tree's variables. Also the two stock
// tasks the trees use: Wait and RandomProbability.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name { get; set; }
        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
        public override object GetValue() => Value;
        public override void SetValue(object value) => Value = value == null ? default : (T)value;
    }

    public class SharedGameObject : SharedVariable<GameObject> { }
    public class SharedBool : SharedVariable<bool> { }
    public class SharedFloat : SharedVariable<float> { }
    class SharedObject : SharedVariable<object> { }

    public class Behavior : MonoBehaviour
    {
        /// <summary>Resources path of the tree's JSON.</summary>
        public string TreeFile;
        readonly Dictionary<string, SharedVariable> _variables = new Dictionary<string, SharedVariable>();
        readonly List<Task> _tasks = new List<Task>();
        Task _root;

        void Awake()
        {
            var json = JObject.Parse(File.ReadAllText(Path.Combine(Resources.Root, TreeFile + ".json")));
            foreach (var v in (JObject)json["variables"] ?? new JObject())
            {
                var sv = NewShared((string)v.Value);
                sv.Name = v.Key;
                _variables[v.Key] = sv;
            }
            _root = Load((JObject)json["root"]);
            foreach (var t in _tasks) t.OnAwake();
        }

        static SharedVariable NewShared(string type) => type switch
        {
            "GameObject" => new SharedGameObject(),
            "Bool" => new SharedBool(),
            "Float" => new SharedFloat(),
            _ => new SharedObject()
        };

        Task Load(JObject j)
        {
            var task = (Task)System.Activator.CreateInstance(Prefab.FindType((string)j["type"]), true);
            task._owner = this;
            _tasks.Add(task);
            Prefab.Fill(task, j, gameObject, (ft, tok) =>
            {
                if (!typeof(SharedVariable).IsAssignableFrom(ft)) return null;
                if (tok.Type == JTokenType.String) return GetVariable((string)tok);
                var sv = (SharedVariable)System.Activator.CreateInstance(ft);
                sv.SetValue(tok.ToObject(ft.GetProperty("Value").PropertyType));
                return sv;
            });
            for (var t = task.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                    if (typeof(SharedVariable).IsAssignableFrom(f.FieldType) && f.GetValue(task) == null && !f.FieldType.IsAbstract)
                        f.SetValue(task, System.Activator.CreateInstance(f.FieldType));
            if (task is Composite c)
                foreach (JObject ch in j["children"] ?? new JArray()) c._children.Add(Load(ch));
            return task;
        }

        public SharedVariable GetVariable(string name) => _variables.TryGetValue(name, out var v) ? v : null;

        public void SetVariableValue(string name, object value)
        {
            if (!_variables.TryGetValue(name, out var v))
            {
                v = NewShared(value is GameObject ? "GameObject" : value is bool ? "Bool" : value is float ? "Float" : "");
                v.Name = name;
                _variables[name] = v;
            }
            v.SetValue(value);
        }

        void Update()
        {
            // Once the root finishes, the next Update starts it again, so the tree loops every
            // frame; Behavior Designer's default leaves a finished tree stopped unless restart
            // when complete is set.
            if (_root != null) Run(_root);
        }

        static TaskStatus Run(Task t)
        {
            if (!t._active)
            {
                t._active = true;
                if (t is Composite c0) c0._index = 0;
                t.OnStart();
            }
            TaskStatus s;
            if (t is Composite c)
            {
                s = c is Sequence ? TaskStatus.Success : TaskStatus.Failure;
                // A composite only resumes from its running child; Behavior Designer's conditional
                // aborts, which re-check earlier conditionals while a later child runs, are not
                // done here.
                for (; c._index < c._children.Count; c._index++)
                {
                    var cs = Run(c._children[c._index]);
                    if (cs == TaskStatus.Running) return cs;
                    if (c is Sequence ? cs == TaskStatus.Failure : cs == TaskStatus.Success) { s = cs; break; }
                }
            }
            else
            {
                s = t.OnUpdate();
                if (s == TaskStatus.Running) return s;
            }
            t._active = false;
            t.OnEnd();
            return s;
        }
    }

    public class BehaviorTree : Behavior { }
}

// The project only names this namespace; a namespace without a type is not compiled into the library.
namespace BehaviorDesigner.Runtime.Tactical { class Marker { } }

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        internal Behavior _owner;
        internal bool _active;
        public GameObject gameObject => _owner.gameObject;
        public Transform transform => _owner.transform;
        public T GetComponent<T>() => _owner.GetComponent<T>();
        public Coroutine StartCoroutine(IEnumerator routine) => _owner.StartCoroutine(routine);
        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnEnd() { }
    }

    public abstract class Action : Task { }
    public abstract class Conditional : Task { }

    public abstract class Composite : Task
    {
        internal readonly List<Task> _children = new List<Task>();
        internal int _index;
    }
    public class Sequence : Composite { }
    public class Selector : Composite { }

    /// <summary>Running until waitTime seconds have passed.</summary>
    public class Wait : Action
    {
        /// <summary>
        /// waitTime is a plain float here, so a tree cannot bind it to a shared variable; in
        /// Behavior Designer it is a SharedFloat, and Wait also has random-wait options.
        /// </summary>
        public float waitTime = 1;
        float _end;
        public override void OnStart() => _end = Time.time + waitTime;
        public override TaskStatus OnUpdate() => Time.time >= _end ? TaskStatus.Success : TaskStatus.Running;
    }

    /// <summary>Succeeds with the given probability (0..1).</summary>
    public class RandomProbability : Conditional
    {
        public SharedFloat successProbability;
        public override TaskStatus OnUpdate() => Random.value < successProbability.Value ? TaskStatus.Success : TaskStatus.Failure;
    }
}
