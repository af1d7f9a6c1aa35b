/*
 * Tints a UI Graphic to follow the state of a Button, so extra graphics can match the button's own
 * colour transition. Start finds the Graphic and the Button, and Update picks a target colour each
 * frame and eases towards it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GaldeRio
{
    [RequireComponent(typeof(Graphic))]
    public class ButtonColorAddon : CSharpBehaviour
    {
        private Graphic TargetGfx;
        public Button ListenTo;

        private RectTransform ListenToRect;

        public Color NormalColor;
        public Color HilightColor;
        public Color PressedColor;
        public Color DisabledColor;

        /// <summary>
        /// Looks for the button in a fixed order: the assigned field, then this object, then the
        /// parent object. It caches that button's RectTransform for the hover test in Update.
        /// </summary>
        public void Start()
        {
            if(this.TargetGfx == null)
            {
                this.TargetGfx = GetComponent<Graphic>();
            }

            if(this.ListenTo == null)
            {
                this.ListenTo = gameObject.GetComponent<Button>();
            }

            if(this.ListenTo == null)
            {
                this.ListenTo = transform.parent.gameObject.GetComponent<Button>();
            }

            this.ListenToRect = this.ListenTo.GetComponent<RectTransform>();
        }

        public void Update()
        {
            Color toshow = this.NormalColor;
            // The disabled state takes priority over hover and press. The hover test checks the
            // mouse against the button's rectangle, not this graphic's rectangle, and passes no
            // camera.
            if(this.ListenTo == null || !this.ListenTo.interactable || !this.ListenTo.gameObject.activeInHierarchy)
            {
                toshow = this.DisabledColor;
            }
            else if(RectTransformUtility.RectangleContainsScreenPoint(this.ListenToRect, Input.mousePosition))
            {
                if ( Input.GetMouseButton(0) )
                {
                    toshow = this.PressedColor;
                }
                else
                {
                    toshow = this.HilightColor;
                }
            }

            // The blend factor is elapsed real time divided by the button's fadeDuration. For
            // example, a fade of 0.1 s and a frame of 0.016 s moves 16% of the way to the target.
            // A zero fadeDuration clamps the factor to 1 on any frame with elapsed time.
            this.TargetGfx.color = Color.Lerp(this.TargetGfx.color, toshow, Mathf.Clamp01( (1.0f / this.ListenTo.colors.fadeDuration) * Time.unscaledDeltaTime));
        }
    }
}
