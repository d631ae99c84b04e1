// Stand-in for MvvmLight's SimpleIoc (GalaSoft.MvvmLight.Ioc): one lazily created instance per registered type,
// constructor parameters resolved from the container.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalaSoft.MvvmLight.Ioc
{
    public class SimpleIoc
    {
        public static SimpleIoc Default { get; } = new SimpleIoc();

        readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void Register<TClass>() where TClass : class
        {
            Register<TClass, TClass>();
        }

        public void Register<TInterface, TClass>() where TInterface : class where TClass : class, TInterface
        {
            lock (_factories)
            {
                _factories[typeof(TInterface)] = () => Create(typeof(TClass));
                _instances.Remove(typeof(TInterface));
            }
        }

        public void Register<TClass>(Func<TClass> factory) where TClass : class
        {
            lock (_factories)
            {
                _factories[typeof(TClass)] = factory;
                _instances.Remove(typeof(TClass));
            }
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        public object GetInstance(Type type)
        {
            Func<object> factory;
            lock (_factories)
            {
                if (_instances.TryGetValue(type, out var instance))
                {
                    return instance;
                }
                if (!_factories.TryGetValue(type, out factory))
                {
                    throw new InvalidOperationException("Type not found in cache: " + type.FullName);
                }
            }
            var created = factory();
            lock (_factories)
            {
                if (_instances.TryGetValue(type, out var instance))
                {
                    return instance;
                }
                _instances[type] = created;
            }
            return created;
        }

        object Create(Type type)
        {
            // Picks the constructor with the most parameters, where MvvmLight's SimpleIoc wants a
            // single public constructor or one marked PreferredConstructor and throws otherwise.
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => GetInstance(p.ParameterType)).ToArray());
        }
    }
}
