// Stand-in for Cinemachine: src only imports the namespace; the virtual camera moves nothing.
using UnityEngine;

namespace Cinemachine {
	public class CinemachineVirtualCamera : MonoBehaviour { }
}
