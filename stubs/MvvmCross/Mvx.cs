// Stand-in for MvvmCross 5's Mvx: the members this project calls, plus Initialize, which empties
// the container for a new app.
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace MvvmCross.Platform
{
    /// <summary>
    /// IoC container with constructor injection; logs errors and warnings to standard error.
    /// </summary>
    public static class Mvx
    {
        private static readonly ConcurrentDictionary<Type, Func<object>> _resolvers = new ConcurrentDictionary<Type, Func<object>>();

        public static void Initialize()
        {
            _resolvers.Clear();
        }

        public static void RegisterType<TInterface, TType>() where TType : TInterface
        {
            _resolvers[typeof(TInterface)] = () => Construct(typeof(TType));
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface
        {
            var instance = new Lazy<object>(() => Construct(typeof(TType)));
            _resolvers[typeof(TInterface)] = () => instance.Value;
        }

        public static void RegisterSingleton<TInterface>(TInterface instance)
        {
            _resolvers[typeof(TInterface)] = () => instance;
        }

        public static T Resolve<T>() where T : class
        {
            // An unregistered type throws KeyNotFoundException here, where MvvmCross throws its
            // own resolve exception.
            return (T) _resolvers[typeof(T)]();
        }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            Func<object> resolver;
            var found = _resolvers.TryGetValue(typeof(T), out resolver);
            resolved = found ? (T) resolver() : null;
            return found;
        }

        public static void Error(string format, params object[] args)
        {
            Console.Error.WriteLine("mvx:Error: " + format, args);
        }

        public static void Warning(string format, params object[] args)
        {
            Console.Error.WriteLine("mvx:Warning: " + format, args);
        }

        private static object Construct(Type type)
        {
            var constructor = type.GetConstructors()[0];
            return constructor.Invoke(constructor.GetParameters().Select(p => _resolvers[p.ParameterType]()).ToArray());
        }
    }
}
