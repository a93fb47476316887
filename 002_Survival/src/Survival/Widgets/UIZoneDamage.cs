using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Damage flash that also turns to point at where the damage came from, as seen by the main
    /// camera.
    /// </summary>
    public class UIZoneDamage : UIAlphaDecaying
    {
        [SerializeField] private Transform _arrow;

        public void Act(float amount, Vector3 source)
        {
            Act(amount);
            var camera = Camera.main;
            var local = camera != null ? camera.transform.InverseTransformPoint(source) : source;
            var angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            (_arrow != null ? _arrow : transform).localEulerAngles = new Vector3(0f, 0f, -angle);
        }
    }
}
