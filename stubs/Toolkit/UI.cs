// Stand-in for the studio toolkit's UI: menus shown and hidden, and counters and gauges that move to their targets.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit.UI
{
    /// <summary>
    /// A menu is visible while its object is active; its Animator, if any, gets "Visible".
    /// </summary>
    public class UIMenuBase : MonoBehaviour
    {
        protected Animator animator => GetComponent<Animator>();

        public virtual void Show()
        {
            gameObject.SetActive(true);
            if (animator != null)
            {
                animator.SetBool("Visible", true);
            }
        }

        public virtual void Hide()
        {
            if (animator != null)
            {
                animator.SetBool("Visible", false);
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The back action; true when the menu handled it. By default it hides the menu.
        /// </summary>
        public virtual bool OnBack()
        {
            Hide();
            return true;
        }
    }

    public class UIMenusController : MonoBehaviour
    {
        /// <summary>
        /// Hides every shown menu under this object except menu.
        /// </summary>
        public void HideAllExcept(UIMenuBase menu)
        {
            foreach (UIMenuBase m in GetComponentsInChildren<UIMenuBase>(true))
            {
                if (m != menu && m.gameObject.activeSelf)
                {
                    m.Hide();
                }
            }
        }
    }

    /// <summary>
    /// A number shown in the Text on its object; SetTargetValue counts to the target over duration.
    /// </summary>
    public class UIIncrementableCounter : MonoBehaviour
    {
        [SerializeField]
        private float duration = 0.5f;

        private long from;
        private long target;
        private long shown;
        private float startTime;

        public void Init(long value)
        {
            from = target = value;
            Display(value);
        }

        public void SetTargetValue(long value)
        {
            if (value == target)
            {
                return;
            }
            from = shown;
            target = value;
            startTime = Time.time;
        }

        private void Update()
        {
            if (shown == target)
            {
                return;
            }
            float t = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;
            Display(from + (long)Math.Round((target - from) * (double)t));
        }

        private void Display(long value)
        {
            shown = value;
            GetComponent<Text>().text = value.ToString();
        }
    }

    /// <summary>
    /// The fill of the Image on its object moves to the target at speed per second.
    /// </summary>
    public class UIIncrementableGauge : MonoBehaviour
    {
        [SerializeField]
        private float speed = 2f;

        private float target;

        public void SetTargetValue(float value)
        {
            target = Mathf.Clamp01(value);
        }

        private void Update()
        {
            Image image = GetComponent<Image>();
            image.fillAmount = Mathf.MoveTowards(image.fillAmount, target, speed * Time.deltaTime);
        }
    }
}
