/*
 * Client-side message inspector that turns a WCF fault reply carrying a serialized exception back
 * into that exception and throws it from the call. A fault body is buffered so it can be read more
 * than once. The first read checks that every typed element names an exception, primitive, enum,
 * string or exception-data type; the second deserializes the Detail element with
 * NetDataContractSerializer. Replies that are not faults, or whose detail holds any other type,
 * pass through unchanged.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace LandeZa.OpticsPro.DopCommon.WCF
{
    internal class ExceptionMarshallingMessageInspector : IClientMessageInspector
    {
        private const string SerializationNamespace = "http://schemas.microsoft.com/2003/10/Serialization/";
        /// <summary>
        /// ResolveType maps an Assembly attribute equal to this value to the assembly that defines
        /// object.
        /// </summary>
        private const string MscorlibAssemblyName = "0";

        /// <summary>
        /// Captures the runtime's internal type behind Exception.Data, so IsExceptionDetailType can
        /// accept that type and its nested types.
        /// </summary>
        private static readonly Type ExceptionDataType = new Exception().Data.GetType();
        [System.Diagnostics.DebuggerHidden]
        void IClientMessageInspector.AfterReceiveReply(ref Message reply, object correlationState)
        {
            if (reply.IsFault)
            {
                // A Message can be read only once. The reply is therefore buffered and fresh
                // copies are made: one for the type check, one for deserializing, and one put back
                // into reply for the rest of the pipeline.
                var messageBuffer = reply.CreateBufferedCopy(int.MaxValue);
                var copy = messageBuffer.CreateMessage();
                reply = messageBuffer.CreateMessage();
                
                var exception = ContainsOnlyExceptionDetailTypes(messageBuffer.CreateMessage())
                    ? ReadFaultDetail(copy) as Exception
                    : null;
                if (exception != null)
                {
                    // Storing the deserialized stack trace in the private remote stack trace field
                    // keeps the server-side frames. Otherwise, throwing the exception here would
                    // replace them with this client frame.
                    typeof (Exception).GetField("_remoteStackTraceString",
                                                BindingFlags.Instance | BindingFlags.NonPublic)
                        .SetValue(exception, exception.StackTrace + Environment.NewLine);
                    throw exception;
                }
            }
        }

        object IClientMessageInspector.BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return null;
        }

        private static bool ContainsOnlyExceptionDetailTypes(Message reply)
        {
            using (var reader = reply.GetReaderAtBodyContents())
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;

                    // A FactoryType attribute marks an object rebuilt through a serialization
                    // factory, and this check rejects it outright.
                    if (reader.GetAttribute("FactoryType", SerializationNamespace) != null)
                        return false;

                    var typeName = reader.GetAttribute("Type", SerializationNamespace);
                    if (typeName == null)
                        continue;

                    var assemblyName = reader.GetAttribute("Assembly", SerializationNamespace);
                    if (!IsExceptionDetailType(ResolveType(typeName, assemblyName)))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when no assembly is named or the type cannot be loaded;
        /// IsExceptionDetailType treats null as not allowed.
        /// </summary>
        private static Type ResolveType(string typeName, string assemblyName)
        {
            if (assemblyName == null)
                return null;

            if (assemblyName == MscorlibAssemblyName)
                assemblyName = typeof(object).Assembly.FullName;

            try
            {
                return Type.GetType(typeName + ", " + assemblyName, false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsExceptionDetailType(Type type)
        {
            if (type == null)
                return false;

            // Arrays are judged by their element type; for example, string[] passes and object[]
            // does not.
            if (type.IsArray)
                return IsExceptionDetailType(type.GetElementType());

            return typeof(Exception).IsAssignableFrom(type)
                   || type.IsPrimitive
                   || type.IsEnum
                   || type == typeof(string)
                   || type == ExceptionDataType
                   || type.DeclaringType == ExceptionDataType;
        }

        private static object ReadFaultDetail(Message reply)
        {
            using (var readerAtBodyContents = reply.GetReaderAtBodyContents())
            {
                while (readerAtBodyContents.Read())
                {
                    if (readerAtBodyContents.NodeType == XmlNodeType.Element && readerAtBodyContents.LocalName == "Detail")
                        break;
                }

                // The loop also ends when the reader runs out of nodes, so this check separates a
                // found Detail element from no Detail at all.
                if ((readerAtBodyContents.NodeType != XmlNodeType.Element) || (readerAtBodyContents.LocalName != "Detail"))
                    return null;

                // Moves off the Detail start tag onto its first child, which holds the serialized
                // object.
                if (!readerAtBodyContents.Read())
                    return null;

                var dataContractSerializer = new NetDataContractSerializer();
                try
                {
                    return dataContractSerializer.ReadObject(readerAtBodyContents);
                }
                catch (FileNotFoundException)
                {
                    return null;
                }
            }
        }
    }
}
