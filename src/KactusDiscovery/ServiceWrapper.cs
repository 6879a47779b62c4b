using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery {

 // Opens the channel to service valueB of the application server at valueA (host:port).
 public class ServiceWrapper<T> {

   public T Channel { get; private set; }

   public ServiceWrapper(string valueA, string valueB) {
     // No transport security or credentials, and the server's binding has to match.
     ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + "/" + valueB);

     KnownTypesBehavior.Apply(factory.Endpoint);
     Channel = factory.CreateChannel();
   }
 }

 // Hands each operation's [ServiceKnownType] to its serializer, which Mono does not do by itself;
 // applied to the client's endpoint and to the server's.
 public class KnownTypesBehavior : DataContractSerializerOperationBehavior {

   private OperationDescription operation;

   public KnownTypesBehavior(OperationDescription operation) : base(operation) {
     this.operation = operation;
   }

   public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes) {
     // Union adds the operation's known types without repeating those already passed in.
     return base.CreateSerializer(type, name, ns, knownTypes.Union(operation.KnownTypes).ToList());
   }

   public static void Apply(ServiceEndpoint endpoint) {
     foreach (OperationDescription operation in endpoint.Contract.Operations) {
       // The stock behavior is removed so only this one builds serializers. Apply has to run
       // before the channel is created or the host opened.
       operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
       operation.Behaviors.Add(new KnownTypesBehavior(operation));
     }
   }
 }
}
