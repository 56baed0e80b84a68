/*
 * Marks a property as server-populated status and records whether it may be subscribed to. It
 * applies only to properties, at most once per property, and overriding properties inherit it. The
 * class has no access modifier, so it is internal to its assembly.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Annotation;

using System;

/// <summary>
/// The StatusPropertyAttribute is applied to any properties that are populated by the server 
/// to represent the state of a resource. The attribution helps drive generic data protocol serialization.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
class StatusPropertyAttribute : Attribute
{
	public StatusPropertyAttribute(bool canBeSubscribedTo = true)
    {
        CanBeSubscribedTo = canBeSubscribedTo;
    }

    public bool CanBeSubscribedTo
    {
        get;
        private set;
    }
}
