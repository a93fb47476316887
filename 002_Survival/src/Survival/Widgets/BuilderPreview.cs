/*
 * Shows a placement preview for a construction. Right or Wrong gets the construction's prefab from
 * the injected factory and passes it to Show with the matching material. Show makes the prefab the
 * preview's child mesh, paints every active child renderer with that material, and moves the
 * preview to the given pose. Hide and Show keep `_isActive` in step with the GameObject's active
 * state, so SetActive is called only when visibility actually changes. The Transform is cached in
 * Start, so Right and Wrong must not run before Start.
 */
using Construct.Model;
using UnityEngine;
using Zenject;

namespace Survival.Widgets
{
    public class BuilderPreview : MonoBehaviour
    {
        [SerializeField] private Material _right;
        [SerializeField] private Material _wrong;
        public Material MaterialForSelect;
        
        [Inject] private PreviewFactory _factory;

        private MeshRenderer[] _renderer;
        private Transform _transform;
        
        private GameObject _mesh;
        private Vector3 _posForGizmo;

        private void Start()
        {
            _transform = GetComponent<Transform>();
        }

        private bool _isActive = true;

        public void Hide()
        {
            if (_isActive)
            {
                gameObject.SetActive(false);
                _isActive = false;
            }
        }

        public void Right(Construction construction, Vector3 position, Quaternion rotation)
        {
            Show(_right, _factory.Get(construction), position, rotation);
        }

        public void Wrong(Construction construction, Vector3 position, Quaternion rotation)
        {
            Show(_wrong, _factory.Get(construction), position, rotation);
        }

        private void Show(Material material, GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (!_isActive)
            {
                gameObject.SetActive(true);
                _isActive = true;
            }


            // The mesh is reparented only when the prefab changes. The previous mesh is
            // deactivated, not destroyed.
            if (_mesh != prefab)
            {
                if (_mesh != null)
                {
                    _mesh.SetActive(false);
                }
                
                _mesh = prefab;
                _mesh.SetActive(true);
                // Passing false to SetParent keeps the local values. They are then reset so the
                // mesh sits exactly at the preview's origin with no rotation.
                _mesh.transform.SetParent(_transform, false);
                _mesh.transform.localPosition = new Vector3();
                _mesh.transform.localRotation = Quaternion.identity;
            }

            // Renderers are collected after the swap, so the new mesh's children are included. The
            // deactivated old mesh is skipped, because GetComponentsInChildren excludes inactive
            // objects by default.
            _renderer = GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer meshRenderer in _renderer)
            {
                // The new array has the same slot count as the renderer's current materials, with
                // every slot set to the one preview material. Assigning the whole array replaces
                // all submesh materials at once.
                Material[] materials = new Material[meshRenderer.materials.Length];
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i] = material;
                }
                meshRenderer.materials = materials;
            }

            _transform.SetPositionAndRotation(position, rotation);
        }

        public void SetPositionForGizmo(Vector3 pos)
        {
            _posForGizmo = pos;
        }
    }
}
