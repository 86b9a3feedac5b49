/*
 * Declares interfaces for displayable, spawnable and poolable objects and for numeric resources.
 * The lowercase transform and gameObject members match the properties of UnityEngine.Component, so
 * a MonoBehaviour satisfies them without extra code. IPoolable.Reset returns an IPoolable, so
 * calls can be chained.
 */
using System;

using UnityEngine;

namespace TorsaRen {
	public interface IDisplay {
		// properties
		SGDisplay Display { get; }
		// attributes
		Transform transform { get; }
		GameObject gameObject { get; }

	}

    public interface IObjectSpawnable {
		// attributes
		Transform transform { get; }
		GameObject gameObject { get; }

	}

    public interface IPoolable
	{
		// attributes
		Transform    transform { get; }
		GameObject   gameObject { get; }

		// methods
		IPoolable    Reset ();
		void         Sleep ();
	}

    public interface IResource {
		// properties
		float Value { get; }
		// methods
		void Decrease(float value);
		void Increase(float value);
		Boolean TryUse(float value);
	}
}
