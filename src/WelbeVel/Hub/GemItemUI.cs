using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hub
{
    /// <summary>
    /// One gem of the mine, worth Value gems; it jumps into the cart once its share of the run has
    /// passed, and is hidden when it lands.
    /// </summary>
    public class GemItemUI : MonoBehaviour
    {
        public int Value = 1;
        public Image GemImage;
        public float JumpPower = 100;
        public float JumpTime = 0.5f;
        protected Tween _tween;

        /// <summary>
        /// Shows or hides the gem after delay seconds of unscaled time.
        /// </summary>
        public void SetActive(bool active, float delay)
        {
            if (_tween != null)
                _tween.Kill();
            _tween = DOVirtual.DelayedCall(delay, () => GemImage.enabled = active);
        }

        public bool IsPlaying()
        {
            return _tween != null && _tween.IsPlaying();
        }

        public void DoJumpFx(Transform target, int jumps)
        {
            if (_tween != null)
                _tween.Kill();
            _tween = transform.DOJump(target.position, JumpPower, jumps, JumpTime).SetUpdate(true).OnComplete(() => GemImage.enabled = false);
        }
    }
}
