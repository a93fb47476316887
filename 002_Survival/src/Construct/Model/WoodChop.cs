/*
 * Moves itself to a point and activates both particle objects, playing the first with its
 * children. ShowConstructions finds the object tagged BuildFoundation the first time, caches it,
 * and then toggles that cached object on or off.
 */
using UnityEngine;

namespace Construct.Model
{
    public class WoodChop : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _chops;
        [SerializeField] private ParticleSystem _chops2;
        private bool _play;
        private GameObject _construction;

        public void Show(Vector3 pos)
        {
            transform.position = pos;
            _chops.gameObject.SetActive(true);
            _chops2.gameObject.SetActive(true);
            _chops.Play(true);
            _play = true;
        }

        public void ShowConstructions(bool show)
        {
            if (_construction == null) _construction = GameObject.FindGameObjectWithTag("BuildFoundation");
            if (_construction != null) _construction.SetActive(show);
        }

        private void Update()
        {
        }
    }
}
