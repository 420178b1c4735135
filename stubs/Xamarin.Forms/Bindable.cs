// Stand-in for Xamarin.Forms: bindable objects, bindings, dependency service, application.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public sealed class BindableProperty
    {
        internal string Name;
        internal object DefaultValue;

        /// <summary>
        /// returnType and declaringType are dropped, so values are never type-checked and there is
        /// no change callback.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null)
        {
            return new BindableProperty { Name = propertyName, DefaultValue = defaultValue };
        }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
        readonly List<Binding> _bindings = new List<Binding>();
        object _context;
        bool _hasContext;
        BindableObject _parent;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => _hasContext ? _context : _parent?.BindingContext;
            set
            {
                _context = value;
                _hasContext = true;
                ContextChanged();
            }
        }

        internal BindableObject Parent
        {
            get => _parent;
            set
            {
                _parent = value;
                if (!_hasContext) ContextChanged();
            }
        }

        internal virtual IEnumerable<BindableObject> LogicalChildren => Enumerable.Empty<BindableObject>();

        void ContextChanged()
        {
            foreach (var binding in _bindings) binding.Apply();
            foreach (var child in LogicalChildren.ToList())
                if (child != null && !child._hasContext) child.ContextChanged();
        }

        public object GetValue(BindableProperty property)
        {
            return _values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even with an unchanged value, where Xamarin.Forms
        /// raises it only on a change.
        /// </summary>
        public void SetValue(BindableProperty property, object value)
        {
            _values[property] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.Name));
        }

        /// <summary>
        /// Binds the CLR property named like the BindableProperty, found by reflection, rather than
        /// the bindable property itself.
        /// </summary>
        public void SetBinding(BindableProperty property, string path)
        {
            SetBinding(property.Name, new Binding { Path = path });
        }

        internal void SetBinding(string property, Binding binding)
        {
            binding.Target = this;
            binding.Property = GetType().GetProperty(property);
            _bindings.Add(binding);
            binding.Apply();
        }

        internal T Adopt<T>(T child) where T : BindableObject
        {
            if (child != null) child.Parent = this;
            return child;
        }
    }

    // A binding from the BindingContext's path to a property; it follows the source, one way.
    sealed class Binding
    {
        readonly List<INotifyPropertyChanged> _sources = new List<INotifyPropertyChanged>();
        internal BindableObject Target;
        internal PropertyInfo Property;
        internal string Path = "";

        /// <summary>
        /// Always one way, with no mode, converter, string format or fallback value as in
        /// Xamarin.Forms.
        /// </summary>
        internal void Apply()
        {
            foreach (var source in _sources) source.PropertyChanged -= SourceChanged;
            _sources.Clear();
            var value = Target.BindingContext;
            if (value == null) return;
            foreach (var part in Path.Split('.').Where(p => p.Length > 0))
            {
                if (value == null) return;
                if (value is INotifyPropertyChanged source)
                {
                    source.PropertyChanged += SourceChanged;
                    _sources.Add(source);
                }
                value = value.GetType().GetProperty(part)?.GetValue(value);
            }
            Property.SetValue(Target, XamlLoader.ConvertTo(value, Property.PropertyType));
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName) || Path.Split('.').Contains(e.PropertyName)) Apply();
        }
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementor)
        {
            Implementor = implementor;
        }

        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly List<Type> Types = new List<Type>();
        static readonly Dictionary<Type, object> Globals = new Dictionary<Type, object>();

        internal static void Register(IEnumerable<Assembly> assemblies)
        {
            Types.Clear();
            Globals.Clear();
            Types.AddRange(assemblies.SelectMany(a => a.GetCustomAttributes<DependencyAttribute>()).Select(d => d.Implementor));
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (Globals)
            {
                var type = Types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (type == null) return null;
                if (fetchTarget == DependencyFetchTarget.NewInstance) return (T)Activator.CreateInstance(type);
                if (!Globals.TryGetValue(type, out var instance)) Globals[type] = instance = Activator.CreateInstance(type);
                return (T)instance;
            }
        }
    }

    public static class Forms
    {
        /// <summary>
        /// Takes no platform arguments and starts no renderer; it loads the caller's referenced
        /// assemblies and collects their Dependency types.
        /// </summary>
        public static void Init()
        {
            foreach (var name in Assembly.GetCallingAssembly().GetReferencedAssemblies()) Assembly.Load(name);
            DependencyService.Register(AppDomain.CurrentDomain.GetAssemblies().Prepend(Assembly.GetCallingAssembly()).Distinct());
        }
    }

    public class Application : BindableObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public Page MainPage { get; set; }

        protected virtual void OnStart()
        {
        }

        internal void SendStart()
        {
            OnStart();
        }
    }

    public enum NamedSize { Default, Micro, Small, Medium }

    public static class Device
    {
        /// <summary>
        /// Same size on every platform, and targetElementType is ignored.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            return new[] { 14d, 10, 14, 17 }[(int)size];
        }

        /// <summary>
        /// Hands the address to ConsoleDevice.Show instead of opening it.
        /// </summary>
        public static void OpenUri(Uri uri)
        {
            ConsoleDevice.Show("Opens " + uri);
        }
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.All)]
    public class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
        }
    }
}
