/*
 * Moves a particle effect to a point and plays it. It can optionally run a callback after twice
 * the particle system's main duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    public class Spark : MonoBehaviour
    {
        public void Show(Vector3 pos, Action act = null)
        {
            transform.position = pos;
            // Requires a ParticleSystem on the same GameObject.
            var ps = GetComponent<ParticleSystem>();
            ps.Play();
            // Without a callback no coroutine starts. With a main duration of 0.5 s, the callback
            // fires about 1 s later.
            if(act!=null)
                StartCoroutine(OnAct(ps.main.duration * 2, act));
        }

        /// <summary>
        /// Waits in scaled game time, then invokes the callback.
        /// </summary>
        private IEnumerator OnAct(float time, Action act)
        {
            yield return new WaitForSeconds(time);
            if (act != null)
            {
                act.Invoke();
            }
        }
    }
}
