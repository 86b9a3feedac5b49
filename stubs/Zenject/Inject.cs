// Replacement for Zenject's injection markers: [Inject] and IInitializable.
using System;

namespace Zenject
{
	/// <summary>Marks a constructor, field, property, method or parameter for injection.</summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
	public class InjectAttribute : Attribute
	{
		public object Id;
		public bool Optional;
	}

	/// <summary>Initialize is called once after its container is installed.</summary>
	public interface IInitializable
	{
		void Initialize();
	}
}
