/*
 * Gives static and extension access to an Autofac container, so that classes built without
 * constructor injection can still resolve services. The export classes in this document use it to
 * get the file and directory systems. The parameterless overloads all work on PrimaryContainer.
 * Its setter is internal, so it has to be assigned inside this assembly before any of those
 * overloads is called. The extension overloads do the same work on whatever IComponentContext the
 * caller passes. Resolution errors from Autofac reach the caller in every overload.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Autofac;
using Autofac.Core;

namespace Belridor.PCDesigner.OnPremSupport;

/// <summary>
/// This class is used to store the dependency containers that are created.
/// Use this class to store and provide dependency containers that are created.
/// </summary>
public static class OnPremSupportContainer
{
	/// <summary>
	/// The primary dependency container for the PC Designer Save As application.
	/// </summary>
	///
	/// <value>
	/// The primary container.
	/// </value>
	public static IContainer PrimaryContainer { get; internal set; }

	/// <summary>
	/// A function to resolve a service implementation of the type.
	/// </summary>
	///
	/// <typeparam name="T">
	/// The type to resolve.
	/// </typeparam>
	///
	/// <returns>
	/// An instance of the service.
	/// </returns>
	///
	/// <exception cref="T:Autofac.Core.Registration.ComponentNotRegisteredException">
	/// If the <typeparamref name="T">service</typeparamref> is not registered.
	/// </exception>
	/// <exception cref="T:Autofac.Core.DependencyResolutionException">
	/// If the object cannot be instantiated.
	/// </exception>
	public static T GetService<T>()
	{
		// Both catch blocks rethrow what they catch, so for callers this behaves like a plain
		// resolve.
		try
		{
			// Reads PrimaryContainer at call time. Until it has been assigned, the resolve is made
			// on a null reference and cannot succeed.
			return PrimaryContainer.Resolve<T>();
		}
		catch (DependencyResolutionException ex)
		{
			throw ex;
		}
		catch (ComponentNotRegisteredException ex2)
		{
			throw ex2;
		}
	}

	/// <inheritdoc cref="M:Belridor.PCDesigner.OnPremSupport.OnPremSupportContainer.GetService``1" />
	public static T GetService<T>(this IComponentContext dependencyContainer)
	{
		try
		{
			// Resolves from the context passed in rather than from PrimaryContainer. A child
			// lifetime scope can therefore supply its own registrations and instance lifetimes.
			return dependencyContainer.Resolve<T>();
		}
		catch (DependencyResolutionException ex)
		{
			throw ex;
		}
		catch (ComponentNotRegisteredException ex2)
		{
			throw ex2;
		}
	}

	/// <summary>
	/// A function to resolve a keyed service implementation of the type.
	/// </summary>
	///
	/// <typeparam name="T">
	/// The type to resolve.
	/// </typeparam>
	///
	/// <param name="key">
	/// The service key to use.
	/// </param>
	///
	/// <returns>
	/// An instance of the service.
	/// </returns>
	///
	/// <exception cref="T:Autofac.Core.Registration.ComponentNotRegisteredException">
	/// If the <typeparamref name="T">service</typeparamref> is not registered.
	/// </exception>
	/// <exception cref="T:Autofac.Core.DependencyResolutionException">
	/// If the object cannot be instantiated.
	/// </exception>
	public static T GetService<T>(object key)
	{
		try
		{
			// The key must equal the key given at registration. A service registered without a
			// key, or under a different key, is not found by this call.
			return PrimaryContainer.ResolveKeyed<T>(key);
		}
		catch (DependencyResolutionException ex)
		{
			throw ex;
		}
		catch (ComponentNotRegisteredException ex2)
		{
			throw ex2;
		}
	}

	/// <inheritdoc cref="M:Belridor.PCDesigner.OnPremSupport.OnPremSupportContainer.GetService``1(System.Object)" />
	public static T GetService<T>(this IComponentContext dependencyContainer, object key)
	{
		try
		{
			// Same keyed lookup as the static overload, scoped to the given context.
			return dependencyContainer.ResolveKeyed<T>(key);
		}
		catch (DependencyResolutionException ex)
		{
			throw ex;
		}
		catch (ComponentNotRegisteredException ex2)
		{
			throw ex2;
		}
	}

	/// <summary>
	/// A function to resolve all service implementations of a type.
	/// </summary>
	///
	/// <typeparam name="T">
	/// The type to resolve.
	/// </typeparam>
	///
	/// <returns>
	/// An enumeration of service instances of the type.
	/// </returns>
	///
	/// <exception cref="T:Autofac.Core.DependencyResolutionException">
	/// If the object cannot be instantiated.
	/// </exception>
	public static IEnumerable<T> GetServices<T>()
	{
		// Autofac's implicit collection support returns every registration of T. When nothing is
		// registered it returns an empty sequence rather than throwing, so callers must handle an
		// empty result.
		return PrimaryContainer.Resolve<IEnumerable<T>>();
	}

	/// <inheritdoc cref="M:Belridor.PCDesigner.OnPremSupport.OnPremSupportContainer.GetServices``1" />
	public static IEnumerable<T> GetServices<T>(this IComponentContext dependencyContainer)
	{
		// Same as the static overload. An unregistered T gives an empty sequence from this context
		// as well.
		return dependencyContainer.Resolve<IEnumerable<T>>();
	}

	/// <summary>
	/// A function to resolve all service implementations of a type with an assigned
	/// key.
	/// </summary>
	///
	/// <typeparam name="T">
	/// The type to resolve.
	/// </typeparam>
	///
	/// <param name="key">
	/// The service key to use.
	/// </param>
	///
	/// <returns>
	/// An enumeration of service instances of the type which are present under the
	/// given key.
	/// </returns>
	///
	/// <exception cref="T:Autofac.Core.DependencyResolutionException">
	/// If the object cannot be instantiated.
	/// </exception>
	public static IEnumerable<T> GetServices<T>(object key)
	{
		// Only components registered under this key are included. With none, the sequence is
		// empty.
		return PrimaryContainer.ResolveKeyed<IEnumerable<T>>(key);
	}

	/// <inheritdoc cref="M:Belridor.PCDesigner.OnPremSupport.OnPremSupportContainer.GetServices``1(System.Object)" />
	public static IEnumerable<T> GetServices<T>(this IComponentContext dependencyContainer, object key)
	{
		// Keyed collection lookup against the given context. An unknown key yields an empty
		// sequence.
		return dependencyContainer.ResolveKeyed<IEnumerable<T>>(key);
	}

	/// <summary>
	/// Resolve an instance of the provided registration within the context.
	/// </summary>
	///
	/// <param name="registration">
	/// The registration to resolve.
	/// </param>
	///
	/// <returns>
	/// The component instance.
	/// </returns>
	///
	/// <exception cref="T:Autofac.Core.DependencyResolutionException">
	/// If the dependency cannot be resolved.
	/// </exception>
	public static object ResolveComponent(this IComponentContext context, IComponentRegistration registration)
	{
		try
		{
			// An empty parameter list is passed, so the registration is activated with nothing
			// beyond what the container itself supplies.
			return context.ResolveComponent(registration, new List<Parameter>());
		}
		catch (DependencyResolutionException ex)
		{
			throw ex;
		}
		catch (ComponentNotRegisteredException ex2)
		{
			throw ex2;
		}
	}

	/// <summary>
	/// Inject properties onto the instance based on the container in the context.
	/// </summary>
	///
	/// <param name="instance">
	/// The instance to inject into.
	/// </param>
	///
	/// <typeparam name="T">
	/// The type of the instance.
	/// </typeparam>
	///
	/// <returns>
	/// The instance after injection has occurred.
	/// </returns>
	public static T InjectDependency<T>(this IComponentContext context, T instance)
	{
		// InjectProperties sets the instance's resolvable settable properties and returns that
		// same object, which is why the cast back to T holds. For a value type T, the boxed copy
		// is what gets injected and is then unboxed.
		return (T)context.InjectProperties((object)instance);
	}
}
