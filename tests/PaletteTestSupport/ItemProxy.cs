// Shared by the palette parts' test projects that need an image (linked into each): an image
// (IDopItem), its source with metadata, or any other interface, answering each property from a
// table of values (a missing one gives the type's default) and ignoring event subscriptions, so
// a test states only what the code under test reads.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace PaletteTestSupport
{
    public class ItemProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly IDictionary<string, object> values;

        private ItemProxy(Type type, IDictionary<string, object> values)
            : base(type)
        {
            this.values = values;
        }

        /// <summary>An object of T (and of any other interface it is cast to) with these property values.</summary>
        public static T Of<T>(IDictionary<string, object> values)
        {
            return (T)new ItemProxy(typeof(T), values).GetTransparentProxy();
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return true;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var name = call.MethodName.StartsWith("get_", StringComparison.Ordinal) ? call.MethodName.Substring(4) : call.MethodName;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            object value;
            if (!this.values.TryGetValue(name, out value) && returnType.IsValueType && returnType != typeof(void))
            {
                value = Activator.CreateInstance(returnType);
            }

            return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
        }
    }
}
