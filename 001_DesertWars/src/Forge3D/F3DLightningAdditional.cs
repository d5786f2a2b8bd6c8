/*
 * Draws a flickering beam on LineRendererMain along local z up to BeamLength. OscillateThis
 * registers OnOscillate with the F3DTime timer once and keeps its id, and OnOscillate rebuilds the
 * vertices with random sideways noise. OnDisable removes that timer. FixedUpdate scrolls the main
 * texture when AnimateUV is set.
 */
using UnityEngine;

namespace Forge3D
{
    internal class F3dLightningAdditional : MonoBehaviour
    {
        [SerializeField] public LineRenderer LineRendererMain;
        public int Points;
        public float MaxBeamLength;
        public float beamScale;

        public bool AnimateUV;
        public float UVTime;

        public bool Oscillate;
        public float Amplitude;
        public float OscillateTime;
        public Transform rayImpact;

        public float BeamLength;
        private float initialBeamOffset = 0f;

        /// <summary>
        /// -1 means no timer is registered. OnDisable resets it to -1 so that OscillateThis can
        /// register again after the object is re-enabled.
        /// </summary>
        private int OscillateTimerID = -1;

        private void Awake()
        {
            // Gives each instance a different starting phase for the UV scroll in FixedUpdate.
            initialBeamOffset = Random.Range(0.0f, 5.0f);
        }

        public void OscillateThis()
        {
            if (Oscillate && Points > 0)
            {
                if (OscillateTimerID == -1)
                {
                    OscillateTimerID = F3DTime.time.AddTimer(OscillateTime, OnOscillate);
                }
            }
        }

        void OnDisable()
        {
            if (OscillateTimerID != -1)
            {
                F3DTime.time.RemoveTimer(OscillateTimerID);
                OscillateTimerID = -1;
            }
        }


        void OnOscillate()
        {
            // One vertex per Points for every 10 units of length. For example, BeamLength 25 with
            // Points 4 gives 10 vertices, and below 2 the beam is drawn as a straight segment.
            int PointNum = (int)((BeamLength / 10f) * Points);
            if (PointNum < 2)
            {
                LineRendererMain.SetVertexCount(2);
                LineRendererMain.SetPosition(0, Vector3.zero);
                LineRendererMain.SetPosition(1, new Vector3(0f, 0f, (BeamLength)));
            }
            else
            {
                LineRendererMain.SetVertexCount(PointNum);
                LineRendererMain.SetPosition(0, Vector3.zero);

                // Interior vertices are evenly spaced along z and offset in x and y by up to
                // Amplitude, while both ends stay on the axis.
                for (int i = 1; i < PointNum - 1; i++)
                {
                    LineRendererMain.SetPosition(i, new Vector3(GetRandomNoise(), GetRandomNoise(), (BeamLength / (PointNum - 1) * i)));
                }

                LineRendererMain.SetPosition(PointNum - 1, new Vector3(0f, 0f, (BeamLength)));
            }
        }

        float GetRandomNoise()
        {
            return Random.Range(-Amplitude, Amplitude);
        }

        void FixedUpdate()
        {
            // Texture offset grows with time at rate UVTime.
            if (AnimateUV)
                LineRendererMain.material.SetTextureOffset("_MainTex", new Vector2(Time.time * UVTime + initialBeamOffset, 0f));
        }
    }
}
