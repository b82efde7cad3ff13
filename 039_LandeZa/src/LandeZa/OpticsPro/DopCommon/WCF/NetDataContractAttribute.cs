/*
 * Switches one WCF operation from the DataContractSerializer to the NetDataContractSerializer. The
 * attribute acts as an operation behavior, and both its client and dispatch hooks run the same
 * replacement step, so proxy and service serialize that operation the same way. The replacement
 * takes out the operation's DataContractSerializerOperationBehavior and adds a subclass whose
 * serializer factory methods build NetDataContractSerializer instances. The other behavior hooks
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace LandeZa.OpticsPro.DopCommon.WCF
{
    /// <summary>
    /// Marks an operation whose parameters and result are sent with the NetDataContractSerializer,
    /// which carries the .NET types (interfaces such as IDopCorInitOptions, exceptions) on both sides.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class NetDataContractAttribute : Attribute, IOperationBehavior
    {
        public void AddBindingParameters(OperationDescription description, BindingParameterCollection parameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription description, ClientOperation proxy)
        {
            ReplaceDataContractSerializerOperationBehavior(description);
        }

        public void ApplyDispatchBehavior(OperationDescription description, DispatchOperation dispatch)
        {
            ReplaceDataContractSerializerOperationBehavior(description);
        }

        public void Validate(OperationDescription description)
        {
        }

        private static void ReplaceDataContractSerializerOperationBehavior(OperationDescription description)
        {
            var behavior = description.Behaviors.Find<DataContractSerializerOperationBehavior>();
            // When the description holds no DataContractSerializerOperationBehavior, it is left
            // unchanged and no NetDataContractSerializer is added.
            if (behavior != null)
            {
                description.Behaviors.Remove(behavior);
                // The subclass is built from the same description, so it takes the place of the
                // behavior just removed.
                description.Behaviors.Add(new NetDataContractSerializerOperationBehavior(description));
            }
        }

        private class NetDataContractSerializerOperationBehavior : DataContractSerializerOperationBehavior
        {
            public NetDataContractSerializerOperationBehavior(OperationDescription operation)
                : base(operation)
            {
            }

            public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
            {
                // The type and knownTypes arguments are not used. NetDataContractSerializer writes
                // the CLR type names into the XML, so it needs only the root element's name and
                // namespace.
                return new NetDataContractSerializer(name, ns);
            }

            public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
            {
                return new NetDataContractSerializer(name, ns);
            }
        }
    }
}
