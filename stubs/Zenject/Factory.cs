// Replacement for Zenject's factories: each Create makes a new T the way its BindFactory said.
namespace Zenject
{
	interface IFactorySetup
	{
		void Setup(DiContainer container, Binding product);
	}

	public class PlaceholderFactory<T> : IFactorySetup
	{
		DiContainer container;
		Binding product;

		void IFactorySetup.Setup(DiContainer c, Binding p) { container = c; product = p; }

		public virtual T Create() { return (T)container.Make(product); }
	}

	/// <summary>Zenject 5's name for PlaceholderFactory, which most of src derives from.</summary>
	public class Factory<T> : PlaceholderFactory<T> { }
}
