/*
 * Base MonoBehaviour that builds an SGDisplay for its own transform on demand, records whether
 * Awake has run so ForceAwake can run it early, finds components by interface type, and wraps
 * Unity's name-based Invoke calls with delegates.
 */
using UnityEngine;

using System.Collections.Generic;

namespace TorsaRen {
	public class SGBehaviour : MonoBehaviour, IDisplay {
		public bool Awaken{ get; private set; }
		private SGDisplay display;


		/// <summary>
		/// Built on first access, so Display works even before Awake has run.
		/// </summary>
		public SGDisplay Display{ 
			get {
				if (display == null) {
					display = new SGDisplay (transform);
				}

				return display;
			}
		}

		public delegate void Task();

		protected virtual void Awake() {
			Awaken = true;

			if (display == null) {
				display = new SGDisplay (transform);
			}
		}

		public void ForceAwake(){
			// Awaken stops ForceAwake from running the Awake override a second time once it has
			// already run.
			if (!Awaken) {
				Awake ();
			}
		}

		protected virtual void Start() {
		}

		protected virtual void OnDestroy() {

		}

		public static List<I> FindObjectsOfInterface<I>() where I : class
		{
			// Each MonoBehaviour asks its GameObject for the first component implementing I, so a
			// GameObject with several MonoBehaviours adds that same component once per behaviour.
			MonoBehaviour[] monoBehaviours = FindObjectsOfType<MonoBehaviour>();
			var list = new List<I>();

			foreach (MonoBehaviour behaviour in monoBehaviours)
			{
				var component = behaviour.GetComponent(typeof(I)) as I;
				if (component != null) {
					list.Add(component);
				}
			}

			return list;
		}

		public I GetInterfaceComponent<I>() where I : class
		{
			return GetComponent (typeof(I)) as I;
		}

		public void Invok(Task task, float time) {
			// Only the method name is passed, so Unity looks the method up on this component and
			// the delegate's target object is not used.
			Invoke (task.Method.Name, time);
		}
		public void InvokRepeating(Task task, float time, float repeatRate) {
			InvokeRepeating (task.Method.Name, time, repeatRate);
		}
		public void CancelInvok(Task task = null) {
			// A null task cancels nothing rather than every pending invoke.
			if (task != null)
				CancelInvoke (task.Method.Name);
		}

		Transform IDisplay.transform {
			get {
				return this.transform;
			}
		}

		GameObject IDisplay.gameObject {
			get {
				return this.gameObject;
			}
		}
	}
}
