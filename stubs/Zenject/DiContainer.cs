// Stand-in for Zenject's DiContainer and [Inject]: a small working DI container with bindings by
// contract (and id), single/transient/cached scopes, constructor/field/property/method injection,
// lists of every binding, and parent containers (project, then scene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field |
                    AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectAttribute : Attribute
    {
        /// <summary>
        /// Zenject's InjectAttribute also has Optional (and Source), but this one has only Id.
        /// Every member marked [Inject] here must resolve, and Get throws where Zenject would leave
        /// an optional member unset.
        /// </summary>
        public object Id { get; set; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    /// <summary>One binding of one or more contracts; its methods set it up fluently.</summary>
    public class Binding
    {
        internal enum Scope { Transient, Single, Cached }

        internal readonly Type[] Contracts;
        internal object Id;
        internal Type Concrete;
        internal Scope Lifetime;
        internal object Instance;
        internal bool HasInstance;

        internal Binding(Type[] contracts) => Contracts = contracts;

        public Binding WithId(object id) { Id = id; return this; }
        public Binding To<TConcrete>() { Concrete = typeof(TConcrete); return this; }
        public Binding FromInstance(object instance) { Instance = instance; HasInstance = true; return this; }
        public Binding AsSingle() { Lifetime = Scope.Single; return this; }
        public Binding AsTransient() { Lifetime = Scope.Transient; return this; }
        public Binding AsCached() { Lifetime = Scope.Cached; return this; }
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public |
                                             BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly DiContainer _parent;
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();

        public DiContainer() : this(null) { }

        public DiContainer(DiContainer parent)
        {
            _parent = parent;
            BindInstance(this);
        }

        public Binding Bind<TContract>() => AddBinding(typeof(TContract));

        public Binding Bind<TContract1, TContract2>() => AddBinding(typeof(TContract1), typeof(TContract2));

        public Binding BindInstance<TContract>(TContract instance) => AddBinding(typeof(TContract)).FromInstance(instance);

        internal Binding AddBinding(params Type[] contracts)
        {
            var binding = new Binding(contracts);
            _bindings.Add(binding);
            return binding;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type) => Get(type, null, null);

        public T Instantiate<T>() => (T)Instantiate(typeof(T));

        /// <summary>Creates the type (bound or not) through its constructor, then injects its members.</summary>
        public object Instantiate(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                              ?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                              ?? throw new ZenjectException($"'{type}' has no public constructor");
            var instance = constructor.Invoke(Arguments(constructor, type));
            Inject(instance);
            return instance;
        }

        /// <summary>Fills the [Inject] fields and properties, then calls the [Inject] methods, base class first.</summary>
        public void Inject(object instance)
        {
            var types = new List<Type>();
            for (var type = instance.GetType(); type != null; type = type.BaseType)
                types.Insert(0, type);

            foreach (var type in types)
            {
                foreach (var field in type.GetFields(Members))
                    if (field.GetCustomAttribute<InjectAttribute>() is { } inject)
                        field.SetValue(instance, Get(field.FieldType, inject.Id, type));
                foreach (var property in type.GetProperties(Members))
                    if (property.GetCustomAttribute<InjectAttribute>() is { } inject)
                        property.SetValue(instance, Get(property.PropertyType, inject.Id, type));
            }

            foreach (var type in types)
            foreach (var method in type.GetMethods(Members))
                if (method.IsDefined(typeof(InjectAttribute)))
                    method.Invoke(instance, Arguments(method, type));
        }

        private object[] Arguments(MethodBase method, Type target) =>
            method.GetParameters()
                .Select(p => Get(p.ParameterType, p.GetCustomAttribute<InjectAttribute>()?.Id, target))
                .ToArray();

        /// <summary>
        /// The value for a contract: the first matching binding here, else in the parents; a List,
        /// IList or IEnumerable of T not bound itself gathers every binding of T.
        /// </summary>
        private object Get(Type type, object id, Type target)
        {
            for (var container = this; container != null; container = container._parent)
            {
                // The first binding added that matches the contract and id wins, so two bindings
                // of one contract in one container resolve to the earlier one. Zenject instead
                // throws when a single resolve finds several matches.
                var binding = container._bindings.FirstOrDefault(b => b.Contracts.Contains(type) && Equals(b.Id, id));
                if (binding != null)
                    return container.Make(binding, this);
            }

            if (ListItemType(type) is { } itemType)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                for (var container = this; container != null; container = container._parent)
                    foreach (var binding in container._bindings.Where(b => b.Contracts.Contains(itemType) && Equals(b.Id, id)))
                        list.Add(container.Make(binding, this));
                return list;
            }

            throw new ZenjectException($"Unable to resolve '{type}'" + (id != null ? $" with id '{id}'" : "") +
                                       (target != null ? $" for '{target}'" : ""));
        }

        /// <summary>
        /// Singles and cached instances are built by the container holding the binding; transients
        /// by the container asked, so they also see its own bindings.
        /// </summary>
        private object Make(Binding binding, DiContainer asker)
        {
            if (binding.HasInstance)
                return binding.Instance;
            var type = binding.Concrete ?? binding.Contracts[0];
            switch (binding.Lifetime)
            {
                case Binding.Scope.Single:
                    if (!_singles.TryGetValue(type, out var single))
                        _singles[type] = single = Instantiate(type);
                    return single;
                case Binding.Scope.Cached:
                    binding.FromInstance(Instantiate(type));
                    return binding.Instance;
                default:
                    return asker.Instantiate(type);
            }
        }

        private static Type ListItemType(Type type)
        {
            if (!type.IsGenericType)
                return null;
            var definition = type.GetGenericTypeDefinition();
            return definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(IEnumerable<>)
                ? type.GetGenericArguments()[0]
                : null;
        }
    }
}
