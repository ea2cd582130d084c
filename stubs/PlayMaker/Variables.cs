// Stand-in for PlayMaker's FSM variables (FsmFloat, FsmInt, ...), FsmOwnerDefault and
// FsmVariables with its globals: each holds a Value, a Name and UseVariable; IsNone is a variable
// reference with no name.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
    public enum VariableType { Unknown = -1, Float, Int, Bool, GameObject, String, Vector2, Vector3, Color, Rect, Material, Texture, Quaternion, Object, Array, Enum }

    public abstract class NamedVariable
    {
        public string Name { get; set; } = "";

        public bool UseVariable { get; set; }

        public bool IsNone => UseVariable && string.IsNullOrEmpty(Name);

        public abstract object RawValue { get; set; }

        public override string ToString() => RawValue?.ToString() ?? "None";
    }

    public abstract class NamedVariable<T> : NamedVariable
    {
        public T Value { get; set; }

        public override object RawValue { get => Value; set => Value = (T)value; }
    }

    public class FsmFloat : NamedVariable<float>
    {
        public FsmFloat() { }
        public FsmFloat(string name) => Name = name;
        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
    }

    public class FsmInt : NamedVariable<int>
    {
        public FsmInt() { }
        public FsmInt(string name) => Name = name;
        public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
    }

    public class FsmBool : NamedVariable<bool>
    {
        public FsmBool() { }
        public FsmBool(string name) => Name = name;
        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    public class FsmString : NamedVariable<string>
    {
        public FsmString() => Value = "";
        public FsmString(string name) : this() => Name = name;
        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    public class FsmGameObject : NamedVariable<GameObject>
    {
        public FsmGameObject() { }
        public FsmGameObject(string name) => Name = name;
        public static implicit operator FsmGameObject(GameObject value) => new FsmGameObject { Value = value };
    }

    public class FsmVector2 : NamedVariable<Vector2>
    {
        /// <summary>
        /// Unlike PlayMaker's FsmVector2, FsmVector3, FsmColor and FsmMaterial, which also take a
        /// variable name in a constructor, these types in this stub can only be made empty or from
        /// a value.
        /// </summary>
        public static implicit operator FsmVector2(Vector2 value) => new FsmVector2 { Value = value };
    }

    public class FsmVector3 : NamedVariable<Vector3>
    {
        public static implicit operator FsmVector3(Vector3 value) => new FsmVector3 { Value = value };
    }

    public class FsmColor : NamedVariable<Color>
    {
        public static implicit operator FsmColor(Color value) => new FsmColor { Value = value };
    }

    public class FsmMaterial : NamedVariable<Material>
    {
        public static implicit operator FsmMaterial(Material value) => new FsmMaterial { Value = value };
    }

    public class FsmArray : NamedVariable<object[]>
    {
        public FsmArray() => Value = new object[0];

        public VariableType ElementType { get; set; } = VariableType.Unknown;

        /// <summary>The live array: writing Values[i] writes the variable.</summary>
        public object[] Values { get => Value; set => Value = value; }

        public int Length => Value.Length;

        public object Get(int index) => Value[index];

        public void Set(int index, object value) => Value[index] = value;

        /// <summary>Keeps the items that still fit.</summary>
        public void Resize(int newLength)
        {
            object[] values = Value;
            Array.Resize(ref values, newLength);
            Value = values;
        }

        public void Reset() => Value = new object[0];

        public override string ToString() => string.Join("|", Array.ConvertAll(Value, v => v?.ToString() ?? "null"));
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    /// <summary>A mouse button by its index in Input.</summary>
    public enum MouseButton { Left, Right, Middle }

    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }

        public FsmGameObject GameObject { get; set; } = new FsmGameObject();

        public override string ToString() => OwnerOption == OwnerDefaultOption.UseOwner ? "Owner" : GameObject.ToString();
    }

    public class FsmEnum : NamedVariable<Enum> { }

    public class FsmObject : NamedVariable<Object>
    {
        public static implicit operator FsmObject(Object value) => new FsmObject { Value = value };
    }

    public class FsmVariables
    {
        /// <summary>By name and type: as in PlayMaker, a float and a string may share a name.</summary>
        readonly Dictionary<(string, Type), NamedVariable> variables = new Dictionary<(string, Type), NamedVariable>();

        /// <summary>A global is made the first time it is asked for by name.</summary>
        public static FsmVariables GlobalVariables { get; internal set; } = new FsmVariables();

        internal NamedVariable Find(string name, Type type) => variables.TryGetValue((name, type), out NamedVariable v) ? v : null;

        internal T Get<T>(string name) where T : NamedVariable, new()
        {
            if (!(Find(name, typeof(T)) is T v)) variables[(name, typeof(T))] = v = new T { Name = name };
            return v;
        }

        internal void Add(NamedVariable v) => variables[(v.Name, v.GetType())] = v;

        public NamedVariable[] GetAllNamedVariables() => new List<NamedVariable>(variables.Values).ToArray();

        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);
        public FsmInt GetFsmInt(string name) => Get<FsmInt>(name);
        public FsmBool GetFsmBool(string name) => Get<FsmBool>(name);
        public FsmString GetFsmString(string name) => Get<FsmString>(name);
        public FsmGameObject GetFsmGameObject(string name) => Get<FsmGameObject>(name);
        public FsmEnum GetFsmEnum(string name) => Get<FsmEnum>(name);
    }
}
