// Stand-in for PostSharp (not served by NuGet): PostSharp.Aspects, .Advices and .Dependencies base classes and args the parts derive from or call; weaves nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using PostSharp.Extensibility;
using PostSharp.Reflection;

namespace PostSharp.Aspects
{
    /// <summary>Marks an aspect object.</summary>
    public interface IAspect
    {
    }

    /// <summary>Base of every aspect attribute.</summary>
    [Serializable]
    public abstract class Aspect : MulticastAttribute, IAspect
    {
        public virtual bool CompileTimeValidate(object target)
        {
            return true;
        }
    }

    /// <summary>Build-time information handed to CompileTimeInitialize.</summary>
    public class AspectInfo
    {
    }

    /// <summary>An aspect to add to a target element, returned by an <see cref="IAspectProvider"/>.</summary>
    public sealed class AspectInstance
    {
        public AspectInstance(object targetElement, IAspect aspect)
        {
            TargetElement = targetElement;
            Aspect = aspect;
        }

        public object TargetElement { get; private set; }

        public IAspect Aspect { get; private set; }
    }

    public interface IAspectProvider
    {
        IEnumerable<AspectInstance> ProvideAspects(object targetElement);
    }

    /// <summary>An aspect that gets one instance per target object.</summary>
    public interface IInstanceScopedAspect
    {
        object CreateInstance(AdviceArgs adviceArgs);

        void RuntimeInitializeInstance();
    }

    /// <summary>An aspect told when the object it belongs to was cloned.</summary>
    public interface ICloneAwareAspect
    {
        void OnCloned(ICloneAwareAspect original);
    }

    /// <summary>Arguments of an advice: the object it runs on.</summary>
    public class AdviceArgs
    {
        public AdviceArgs(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; set; }
    }

    /// <summary>The argument values of one call.</summary>
    public class Arguments : IEnumerable<object>
    {
        private readonly object[] values;

        public Arguments(params object[] values)
        {
            this.values = values ?? new object[0];
        }

        public object[] ToArray()
        {
            return (object[])values.Clone();
        }

        public IEnumerator<object> GetEnumerator()
        {
            return ((IEnumerable<object>)values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Arguments of the OnEntry/OnExit/OnException advices.</summary>
    public class MethodExecutionArgs : AdviceArgs
    {
        public MethodExecutionArgs(object instance, Arguments arguments)
            : base(instance)
        {
            Arguments = arguments;
        }

        public MethodBase Method { get; set; }

        public Arguments Arguments { get; set; }

        public object ReturnValue { get; set; }

        public Exception Exception { get; set; }

        public object MethodExecutionTag { get; set; }
    }

    /// <summary>Arguments of the event interception advices; the weaver supplies the implementation.</summary>
    public abstract class EventInterceptionArgs : AdviceArgs
    {
        protected EventInterceptionArgs(object instance)
            : base(instance)
        {
        }

        public Delegate Handler { get; set; }

        public Arguments Arguments { get; set; }

        public abstract void AddHandler(Delegate handler);

        public abstract void RemoveHandler(Delegate handler);
    }

    /// <summary>Aspect applied to a method.</summary>
    [Serializable]
    public abstract class MethodLevelAspect : Aspect
    {
        public virtual void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
        }
    }

    /// <summary>Runs advices when a method is entered, left, or throws.</summary>
    [Serializable]
    public abstract class OnMethodBoundaryAspect : MethodLevelAspect
    {
        public virtual void OnEntry(MethodExecutionArgs args)
        {
        }

        public virtual void OnExit(MethodExecutionArgs args)
        {
        }

        public virtual void OnException(MethodExecutionArgs args)
        {
        }
    }

    /// <summary>Intercepts the add, remove and invoke of an event.</summary>
    [Serializable]
    public abstract class EventInterceptionAspect : Aspect
    {
        public virtual void OnAddHandler(EventInterceptionArgs args)
        {
            args.AddHandler(args.Handler);
        }

        public virtual void OnRemoveHandler(EventInterceptionArgs args)
        {
            args.RemoveHandler(args.Handler);
        }

        public virtual void OnInvokeHandler(EventInterceptionArgs args)
        {
            args.Handler.DynamicInvoke(args.Arguments.ToArray());
        }
    }

    /// <summary>Aspect applied to a type.</summary>
    [Serializable]
    public abstract class TypeLevelAspect : Aspect
    {
        public virtual bool CompileTimeValidate(Type type)
        {
            return true;
        }

        public virtual void RuntimeInitialize(Type type)
        {
        }
    }

    /// <summary>Type-level aspect with one aspect instance per instance of the target type.</summary>
    [Serializable]
    public abstract class InstanceLevelAspect : TypeLevelAspect, IInstanceScopedAspect, ICloneAwareAspect
    {
        /// <summary>The target object this aspect instance belongs to.</summary>
        public object Instance { get; protected set; }

        /// <summary>Returns a copy of this aspect bound to the object in <paramref name="adviceArgs"/>.</summary>
        public virtual object CreateInstance(AdviceArgs adviceArgs)
        {
            var aspect = (InstanceLevelAspect)MemberwiseClone();
            aspect.Instance = adviceArgs == null ? null : adviceArgs.Instance;
            return aspect;
        }

        public virtual void RuntimeInitializeInstance()
        {
        }

        public virtual void OnCloned(ICloneAwareAspect original)
        {
        }
    }

    /// <summary>Aspect applied to a field or property.</summary>
    [Serializable]
    public abstract class LocationLevelAspect : Aspect
    {
        public virtual void RuntimeInitialize(LocationInfo locationInfo)
        {
        }
    }

    /// <summary>Aspect applied to an assembly.</summary>
    [Serializable]
    public abstract class AssemblyLevelAspect : Aspect
    {
    }

    /// <summary>Adds the custom attribute built by an <see cref="ObjectConstruction"/> to its target.</summary>
    public sealed class CustomAttributeIntroductionAspect : IAspect
    {
        public CustomAttributeIntroductionAspect(ObjectConstruction attribute)
        {
            CustomAttribute = attribute;
        }

        public ObjectConstruction CustomAttribute { get; private set; }
    }
}

namespace PostSharp.Aspects.Advices
{
    /// <summary>Makes the target type implement the interface, delegating to the aspect.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntroduceInterfaceAttribute : Attribute
    {
        public IntroduceInterfaceAttribute(Type interfaceType)
        {
            InterfaceType = interfaceType;
        }

        public Type InterfaceType { get; private set; }
    }
}

namespace PostSharp.Aspects.Dependencies
{
    public enum AspectDependencyAction
    {
        None,
        Order,
    }

    public enum AspectDependencyPosition
    {
        Any,
        Before,
        After,
    }

    public enum AspectDependencyTarget
    {
        Default,
        Type,
    }

    /// <summary>Orders this aspect relative to aspects of another type.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class AspectTypeDependencyAttribute : Attribute
    {
        public AspectTypeDependencyAttribute(AspectDependencyAction action, AspectDependencyPosition position, Type aspectType)
        {
            Action = action;
            Position = position;
            AspectType = aspectType;
        }

        public AspectDependencyAction Action { get; private set; }

        public AspectDependencyPosition Position { get; private set; }

        public Type AspectType { get; private set; }

        public AspectDependencyTarget Target { get; set; }
    }
}
