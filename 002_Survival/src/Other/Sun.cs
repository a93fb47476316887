using UnityEngine;

namespace Other
{
    /// <summary>
    /// The sun of the day cycle: State runs from 0 (dawn) to 1 over a day and wraps to 0; the sun
    /// turns with it.
    /// </summary>
    public class Sun : MonoBehaviour
    {
        [SerializeField] private float _dayLength = 600f;
        [SerializeField] private GameObject _view;

        public float State { get; private set; }

        public void Show(bool show)
        {
            (_view != null ? _view : gameObject).SetActive(show);
        }

        private void Update()
        {
            State = (State + Time.deltaTime / Mathf.Max(_dayLength, 1f)) % 1f;
            transform.localEulerAngles = new Vector3(State * 360f, transform.localEulerAngles.y, 0f);
        }
    }
}
