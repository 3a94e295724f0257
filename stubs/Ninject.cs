// Stand-in for Ninject, which no registry here serves: the kernel, binding syntax and context that this project calls.
namespace Ninject
{
    using System;
    using System.Collections.Generic;
    using Ninject.Syntax;

    public class StandardKernel
    {
        private readonly Dictionary<Type, Func<object>> _bindings = new();

        public BindingSyntax<T> Bind<T>() => new(_bindings);

        /// <summary>
        /// Unbound types throw KeyNotFoundException; Ninject self-binds concrete types, else throws
        /// ActivationException.
        /// </summary>
        public T Get<T>() => (T)_bindings[typeof(T)]();
    }
}

namespace Ninject.Activation
{
    public interface IContext
    {
    }
}

namespace Ninject.Syntax
{
    using System;
    using System.Collections.Generic;
    using Ninject.Activation;

    public class BindingSyntax<T> : IContext
    {
        private readonly Dictionary<Type, Func<object>> _bindings;

        internal BindingSyntax(Dictionary<Type, Func<object>> bindings)
        {
            _bindings = bindings;
        }

        public BindingSyntax<T> ToMethod(Func<IContext, T> method)
        {
            _bindings[typeof(T)] = () => method(this);
            return this;
        }

        public BindingSyntax<T> InSingletonScope()
        {
            var instance = new Lazy<object>(_bindings[typeof(T)]);
            _bindings[typeof(T)] = () => instance.Value;
            return this;
        }
    }
}
