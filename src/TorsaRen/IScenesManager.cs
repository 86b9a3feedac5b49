/*
 * Declares scene navigation for any scene key type, with default transition timings that callers
 * can pass to NavigateTo.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorsaRen {
    public interface IScenesManager<ISceneEnum> {
        float TransitionDelayDefault { get; }
        float TransitionDurationDefault { get; }
        void NavigateTo (ISceneEnum id, Boolean transition, float delay, float duration);
    }
}
