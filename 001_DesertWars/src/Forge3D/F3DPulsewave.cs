using UnityEngine;

namespace Forge3D
{
    public class F3DPulsewave : MonoBehaviour
    {
        public Vector3 ScaleSize; //The scale size
        public bool Reverse; //If the animation should start big and get smaller (true) or start small and get bigger (false)
        Transform transform; //The transform
        MeshRenderer meshRenderer; //The mesh renderer
        public AnimationCurve alphaCurve; //The alpha curve
        public float duration; //The durator for the scale animation
        public Color defaultColor; //The color of the mesh (x123 for HDR) with a=1
        public float maxAlpha; //The max alpha for the selected color
        Color color; //Internal color variable used for calculating the alpha value for the current time
        int tintColorRef; //Reference to the _TintColor in hlsl

        /// <summary>
        /// Caches the components and the shader property ID once, so Update avoids a string lookup
        /// every frame.
        /// </summary>
        void Awake()
        {
            transform = GetComponent<Transform>();
            meshRenderer = GetComponent<MeshRenderer>();
            tintColorRef = Shader.PropertyToID("_TintColor");
        }

        void Start()
        {
            // Awake has already cached the transform and renderer, so Reset can set the starting
            // scale and alpha before the first Update.
            Reset();
        }

        void Reset()
        {
            timer = 0f;

            if (Reverse)
                transform.localScale = ScaleSize;
            else
                transform.localScale = Vector3.zero;

            color = defaultColor;
            color.a = alphaCurve.Evaluate(0f);
            // Reading .material gives this renderer its own material instance, so the tint does
            // not change other pulsewaves.
            meshRenderer.material.SetColor(tintColorRef, color);
        }

        private float timer; //Current timer
                             // Update is called once per frame
        void Update()
        {
            // Timer runs from 0 to 1 over duration seconds; with duration 2 at 60 fps, rate is
            // about 0.0083 per frame.
            float rate = Time.deltaTime / duration; //Rate calculation from the time
            timer += rate; //Increase the internal time

            //Lerp to the final scale values form either 0 (for reverse=false) or from the scale size (for reverse=true)
            if (Reverse)
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, rate);
            else
                transform.localScale = Vector3.Lerp(transform.localScale, ScaleSize, rate);

            //Update the alpha value
            color.a = alphaCurve.Evaluate(timer) * maxAlpha;
            meshRenderer.material.SetColor(tintColorRef, color);

            //If the timer is greater than the duration reset everything
            if (timer >= 1)
                Reset();
        }
    }
}
